namespace VallaTra.RestAPI
{
    public static class Configurations
    {
        // The REST API server; here the API stand-in (stubs/Server) on this machine.
        public static string Baseurl = "http://127.0.0.1:5080/";
    }
}
