#pragma warning disable 1591

namespace VallaTra
{
	// Aapt.exe generated file, do not modify

    public partial class Resource : _Microsoft.Android.Resource.Designer.ResourceConstant
    {
        public Resource()
        {
        }
    }
}
#pragma warning restore 1591
