using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    /// <summary>
    /// Days allowed between contacts for each RENNOTIA client class ('0' top, '1' active, other low
    /// activity), saved per company, dealership and the screen that uses them.
    /// </summary>
    public class RennotiaParametroClassificacaoCliente
    {
        public enum TipoClassificacaoCliente
        {
            Cliente = 1,
            Cac = 2,
            VEP = 3,
            FluxoCaixa = 4
        }

        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Column("REVENDA")]
        public int Revenda { get; set; }

        [Column("TIPO")]
        public TipoClassificacaoCliente Tipo { get; set; }

        [Column("CLIENTE_TOP")]
        public int ClienteTop { get; set; }

        [Column("CLIENTE_ATIVO")]
        public int ClienteAtivo { get; set; }

        [Column("CLIENTE_BAIXA_ATIVIDADE")]
        public int ClienteBaixaAtividade { get; set; }
    }
}
