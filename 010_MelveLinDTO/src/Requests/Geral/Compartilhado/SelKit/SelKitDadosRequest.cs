/*
 * Four ints always have a value, while EmpresaKit, ContratoDeRevisao, Cliente and Contato are
 * nullable and Chassi and TipoServicoOS may be null.
 */
namespace MelveLin.DTO.Requests.Geral.Compartilhado.SelKit
{
    public class SelKitDadosRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public int Kit { get; set; }
        public int? EmpresaKit { get; set; }
        public bool? ContratoDeRevisao { get; set; }
        public string Chassi { get; set; }
        public int? Cliente { get; set; }
        public long? Contato { get; set; }
        public string TipoServicoOS { get; set; }
    }
}
