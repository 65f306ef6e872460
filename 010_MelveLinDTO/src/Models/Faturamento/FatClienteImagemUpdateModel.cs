/*
 * Update record for a client image that keeps the original Cliente and Sequencia next to the new
 * ones, so the key can change. The Imagem array is shared with registroBase rather than copied.
 */
using MelveLin.Utils;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Faturamento
{
    public class FatClienteImagemUpdateModel : FatClienteImagemModel
    {
        public int OriginalCliente { get; set; }
        public int OriginalSequencia { get; set; }

        public FatClienteImagemUpdateModel(FatClienteImagemModel registroBase, FatClienteImagemBaseModel registroOriginal)
        {
            OriginalCliente = registroOriginal.Cliente;
            Cliente = registroBase.Cliente;
            OriginalSequencia = registroOriginal.Sequencia;
            Sequencia = registroBase.Sequencia;
            Imagem = registroBase.Imagem;
            DesImagem = registroBase.DesImagem;
            DtaImagem = registroBase.DtaImagem;
        }
    }
}
