/*
 * Carries optional parameters that are all nullable, so each can be left unset as null. The first
 * five map to columns, while Cliente, NfReferencialNota and NfReferencialContador have no Column
 * attribute.
 */
namespace MelveLin.DTO.Models.Geral
{
    using System.ComponentModel.DataAnnotations.Schema;

    public class ValidationParameterFatMovimentoCapaRequestModel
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
