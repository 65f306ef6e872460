/*
 * Every field is nullable and none is validated, so any subset may be left null. Column maps
 * Empresa, Revenda, Usuario, NumeroNotaFiscal and Contador, while Cliente and the two
 * NfReferencial fields have no Column.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo.Transacoes.Saidas
{
    public class ValidationParameterRequestModel
    {
        [Column("EMPRESA")]
        public int? Empresa { get; set; }
        [Column("REVENDA")]
        public int? Revenda { get; set; }
        [Column("USUARIO")]
        public int? Usuario { get; set; }
        [Column("NUMERO_NOTA_FISCAL")]
        public long? NumeroNotaFiscal { get; set; }
        [Column("CONTADOR")]
        public int? Contador { get; set; }
        public int? Cliente { get; set; }
        public long? NfReferencialNota { get; set; }
        public int? NfReferencialContador { get; set; }
    }
}
