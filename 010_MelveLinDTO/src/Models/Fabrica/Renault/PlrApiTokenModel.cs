/*
 * Token reply holding the token, its expiry kept as text, and type, title, status and trace id,
 * all as strings.
 */
using System;

namespace MelveLin.DTO.Models.Fabrica.Renault
{
    public class PlrApiTokenModel
    {
        public string Token { get; set; }
        public string ExpireAt { get; set; }
        public string Type { get; set; }
        public string Title { get; set; }
        public string Status { get; set; }
        public string TraceId { get; set; }
    }
}
