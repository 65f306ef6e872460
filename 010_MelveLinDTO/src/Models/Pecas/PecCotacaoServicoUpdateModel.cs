/*
 * Builds a record for updating a quotation service line. It keeps the key fields of the stored row
 * in Original properties next to the new values taken from a base record.
 * PecCotacaoServicoEstruturaUpdateModel pairs the new data with the identifying record.
 */
using MelveLin.DTO.Models.Geral;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecCotacaoServicoUpdateModel : PecCotacaoServicoModel
    {
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }
        public int OriginalCotacao { get; set; }
        public int OriginalSequencia { get; set; }

        /// <summary>
        /// Copies only the four key fields, DesServico and Quantidade; other inherited members keep
        /// their defaults. Both arguments must be non-null, or reading their fields throws
        /// NullReferenceException.
        /// </summary>
        public PecCotacaoServicoUpdateModel(PecCotacaoServicoModel registroBase, PecCotacaoServicoBaseModel registroOriginal)
        {
            OriginalEmpresa = registroOriginal.Empresa;
            Empresa = registroBase.Empresa;

            OriginalRevenda = registroOriginal.Revenda;
            Revenda = registroBase.Revenda;

            OriginalCotacao = registroOriginal.Cotacao;
            Cotacao = registroBase.Cotacao;

            OriginalSequencia = registroOriginal.Sequencia;
            Sequencia = registroBase.Sequencia;

            DesServico = registroBase.DesServico;
            Quantidade = registroBase.Quantidade;
        }
    }

    public class PecCotacaoServicoEstruturaUpdateModel
    {
        public PecCotacaoServicoModel NovosDadosRegistro { get; set; }
        public PecCotacaoServicoBaseModel IdentificadorRegistro { get; set; }
    }
}
