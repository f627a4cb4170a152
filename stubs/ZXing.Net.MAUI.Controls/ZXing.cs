// Stand-in for ZXing.Net.MAUI (not served here): a camera view that reports what the host's
// camera stand-in hands it, a barcode view that holds its value, and the builder call.
using ZXing.Net.Maui;

namespace ZXing.Net.Maui
{
    [Flags]
    public enum BarcodeFormats { OneDimensional = 1, TwoDimensional = 2, All = OneDimensional | TwoDimensional }

    public class BarcodeReaderOptions
    {
        public BarcodeFormats Formats { get; set; }
        public bool AutoRotate { get; set; }
        public bool Multiple { get; set; }
    }

    public class BarcodeResult
    {
        public string Value { get; set; }
    }

    public class BarcodeDetectionEventArgs : EventArgs
    {
        public BarcodeDetectionEventArgs(BarcodeResult[] results) => Results = results;

        public BarcodeResult[] Results { get; }
    }
}

namespace ZXing.Net.Maui.Controls
{
    public static class AppHostBuilderExtensions
    {
        public static MauiAppBuilder UseBarcodeReader(this MauiAppBuilder builder) => builder;
    }

    public class CameraBarcodeReaderView : View
    {
        public BarcodeReaderOptions Options { get; set; }

        public bool IsDetecting { get; set; } = true;

        public event EventHandler<BarcodeDetectionEventArgs> BarcodesDetected;

        /// <summary>What the camera does when it reads barcodes: while detecting, raises BarcodesDetected with their values.</summary>
        public void Detect(params string[] values)
        {
            if (IsDetecting)
                BarcodesDetected?.Invoke(this, new BarcodeDetectionEventArgs(values.Select(v => new BarcodeResult { Value = v }).ToArray()));
        }
    }

    public class BarcodeGeneratorView : View
    {
        public string Value { get; set; }
    }
}
