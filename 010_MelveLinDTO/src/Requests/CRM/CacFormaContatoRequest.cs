/*
 * Carries one FormaContato record with its description, three nullable settings and a second key
 * in FormaContatoAntigo; no validation attributes apply.
 */
using System;

namespace MelveLin.DTO.Requests.CRM
{
    public class CacFormaContatoRequest
    {
        public int Empresa { get; set; }
        public int FormaContato { get; set; }
        public string DesFormaContato { get; set; }
        public int? TipoFormaContato { get; set; }
        public Nullable<int> IndicadorPresenca { get; set; }
        public Nullable<char> UtilizarFap { get; set; }
        public int FormaContatoAntigo { get; set; }
    }
}
