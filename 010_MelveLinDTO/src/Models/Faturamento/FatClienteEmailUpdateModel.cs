/*
 * Update record for a client e-mail that keeps both the original and the new Cliente and
 * Sequencia, so the key itself can change; every other field is copied from the new data.
 * FatClienteEmailEstruturaUpdateModel pairs exactly the two objects the constructor expects.
 */
using MelveLin.Utils;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{
    public class FatClienteEmailUpdateModel : FatClienteEmailModel
    {
        public int OriginalCliente { get; set; }
        public int OriginalSequencia { get; set; }

        /// <summary>
        /// Null arguments throw NullReferenceException, and any FatClienteEmailModel property not
        /// copied here is lost in the update record.
        /// </summary>
        public FatClienteEmailUpdateModel(FatClienteEmailModel registroBase, FatClienteEmailBaseModel registroOriginal)
        {
            OriginalCliente = registroOriginal.Cliente;
            Cliente = registroBase.Cliente;
            OriginalSequencia = registroOriginal.Sequencia;
            Sequencia = registroBase.Sequencia;
            Tipo = registroBase.Tipo;
            EMail = registroBase.EMail;
            RecebeNfeXml = registroBase.RecebeNfeXml;
            RecebeNfseRps = registroBase.RecebeNfseRps;
            RecebeEmailTitulosReceber = registroBase.RecebeEmailTitulosReceber;
            RecebeEmailTitulosPagar = registroBase.RecebeEmailTitulosPagar;
        }
    }

    public class FatClienteEmailEstruturaUpdateModel
    {
        public FatClienteEmailModel NovosDadosRegistro { get; set; }
        public FatClienteEmailBaseModel IdentificadorRegistro { get; set; }
    }
}
