/*
 * Returns the chassis with nullable company and branch, plus whether to open the follow-up sheet.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class SelecionaVeiculoClienteResponse
    {
        public int? Empresa { get; set; }
        public int? Revenda { get; set; }
        public string Chassi { get; set; }
        public bool AbreFichaDeSeguimento { get; set; }
    }
}
