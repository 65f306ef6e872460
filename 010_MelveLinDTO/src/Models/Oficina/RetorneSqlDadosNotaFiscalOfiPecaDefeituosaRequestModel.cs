using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// Retorna os dados da nota fiscal de acordo com os campos passados como parametro
    /// </summary>
    public class RetorneSqlDadosNotaFiscalOfiPecaDefeituosaRequestModel : PecaDefeituosaBaseModel
    {
        /// <summary>
        /// Número da nota fiscal de lançamento
        /// </summary>
        [Column("NRO_LANCAMENTO")]
        public int? NroLancamento { get; set; }
    }
}
