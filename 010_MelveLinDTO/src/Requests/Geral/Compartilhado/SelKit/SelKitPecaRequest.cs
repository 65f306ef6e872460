/*
 * Matches SelKitDadosRequest except that it has no Contato; the four ints always hold a value and
 * the rest may be null.
 */
namespace MelveLin.DTO.Requests.Geral.Compartilhado.SelKit
{
    public class SelKitPecaRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public int Kit { get; set; }
        public int? EmpresaKit { get; set; }
        public bool? ContratoDeRevisao { get; set; }
        public string Chassi { get; set; }
        public int? Cliente { get; set; }
        public string TipoServicoOS { get; set; }
    }
}
