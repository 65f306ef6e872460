/*
 * Holds Veiculo plus an optional Pedido, a char flag and four nullable OriginalTrans fields; only
 * Veiculo carries a validation rule.
 */
namespace MelveLin.DTO.Models.Geral
{
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    public class BuscarDetalhesVeiculoTransacaoModel
    {
        /// <summary>
        /// MaxLength treats null as valid, so a null Veiculo passes and only a string over 20
        /// characters fails.
        /// </summary>
        [MaxLength(20)]
        public string Veiculo { get; set; }

        public int? Pedido { get; set; }

        public char? ConsideraIcmsStXml { get; set; }

        public int? EmpresaOriginalTrans { get; set; }

        public int? RevendaOriginalTrans { get; set; }

        public long? OperacaoOriginalTrans { get; set; }

        public long? NfOriginalTrans { get; set; }
    }
}
