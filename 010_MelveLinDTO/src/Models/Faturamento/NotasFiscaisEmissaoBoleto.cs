namespace MelveLin.DTO.Models.Faturamento
{

    /// <summary>
    /// Class Notas Fiscais NFSE e NFe
    /// </summary>
    public class NotasFiscaisEmissaoBoleto
    {

        /// <summary>
        /// IdNumero do NF
        /// </summary>
        public string? NumeroNotaFiscal { get; set; }

        /// <summary>
        /// ChaveAcesso do NF
        /// </summary>
        public string? NfseChaveAcesso { get; set; }
    }
}
