/*
 * Demand validation state for one Empresa, Revenda and Contato, which the only constructor
 * requires; it sets just those three, so every flag starts false and OrdemCompra 0 until assigned.
 */
namespace MelveLin.DTO.Models.Fabrica.Selrozo
{
    public class ValidaDemandaModel
    {
        public ValidaDemandaModel(int empresa, int revenda, long contato)
        {
            Empresa = empresa;
            Revenda = revenda;
            Contato = contato;
        }

        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public bool Balcao { get; set; }
        public bool Oficina { get; set; }
        public bool DemandaCriada { get; set; }
        public long Contato { get; set; }
        public bool TemContatoDiferente { get; set; }
        public bool Incorporados { get; set; }
        public bool Sugestao { get; set; }
        public int OrdemCompra { get; set; }
    }
}
