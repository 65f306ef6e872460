/*
 * Seven unvalidated values; OrcamentoAprovado alone is nullable, so the numeric members default to
 * zero when not set.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class ConsisteAprovacaoCondPagtoModel
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public long Contato { get; set; }

        public int Condicao { get; set; }

        public int NroDias { get; set; }

        public decimal Valor { get; set; }

        public char? OrcamentoAprovado { get; set; }
    }
}
