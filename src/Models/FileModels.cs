/*
 * Request and response bodies for the print-file upload. The file travels as Base64 text, and
 * Processor treats Error 0 as success before opening the returned Link.
 */
using System.Runtime.Serialization;

namespace gartetia.VirtualPrinter.App.Models
{
    [DataContract]
    public class UploadPsFileRequest
    {
        [DataMember]
        public string ContentBase64 { get; set; }
    }

    [DataContract]
    public class UploadPsFileResponse
    {
        [DataMember]
        public string Link { get; set; }

        [DataMember]
        public int Error { get; set; }

        [DataMember]
        public string ErrorMessage { get; set; }
    }
}
