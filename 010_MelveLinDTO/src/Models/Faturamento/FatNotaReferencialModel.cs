/*
 * Groups a referenced invoice (number, series, transaction, counter, access key) with FatOperacao,
 * EmpresaOrigem, RevendaOrigem, UfCliente and NfRefCancelar; every member is nullable and
 * unvalidated.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class FatNotaReferencialModel
    {
        public long? NfReferencialNota { get; set; }
        public string NfReferencialSerie { get; set; }
        public string NfReferencialTransacao { get; set; }
        public int? NfReferencialContador { get; set; }
        public string NfReferencialChaveAcesso { get; set; }
        public int? FatOperacao { get; set; }
        public int? EmpresaOrigem { get; set; }
        public int? RevendaOrigem { get; set; }
        public string UfCliente { get; set; }
        public string NfRefCancelar { get; set; }
    }
}
