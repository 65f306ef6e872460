/*
 * Lost-sale reason selection: company, dealer, user, a Selecionados string and an optional
 * TipoMotivo char.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class SelRegistroVendaPerdidaMotivoRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public string Selecionados { get; set; }
        public char? TipoMotivo { get; set; }
    }
}
