/*
 * Servico, Descricao and Secao with decimal Tpr, HoraCobrada and Valor figures, each 0 when unset.
 */
namespace MelveLin.DTO.Requests.Oficina.CDT
{
    public class RetornoMaoDeObraCdtMecanicoModel
    {
        public int Servico { get; set; }

        public string Descricao { get; set; }

        public int Secao { get; set; }

        public decimal Tpr { get; set; }

        public decimal HoraCobrada { get; set; }

        public decimal Valor { get; set; }
    }
}
