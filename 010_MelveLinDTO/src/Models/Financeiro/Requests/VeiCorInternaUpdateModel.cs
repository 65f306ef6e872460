/*
 * Packs one edit of an interior colour row into a single object that carries both the old and the
 * new company and colour key, so a change to the key itself can still be written.
 */
using MelveLin.DTO.Models.VeiCoresInternas;

namespace MelveLin.DTO.Models.Financeiro.Requests
{
    /// <summary>
    /// Update parameters: the new values from registroBase and the key the row is stored under
    /// (Original*) from registroOriginal.
    /// </summary>
    public class VeiCorInternaUpdateModel : VeiCorInternaModel
    {
        public int OriginalEmpresa { get; set; }
        public string OriginalCor { get; set; }

        /// <summary>
        /// Both arguments must be non-null, because each is dereferenced here.
        /// </summary>
        public VeiCorInternaUpdateModel(VeiCorInternaModel registroBase, VeiCorInternaBaseModel registroOriginal)
        {
            OriginalEmpresa = registroOriginal.Empresa;
            OriginalCor = registroOriginal.Cor;
            // For example, renaming colour "A" to "B" in company 1 gives OriginalCor "A" and Cor
            // "B".
            Empresa = registroBase.Empresa;
            Cor = registroBase.Cor;
            DesCor = registroBase.DesCor;
            OcultarRegistro = registroBase.OcultarRegistro;
            CorClara = registroBase.CorClara;
            CodigoEstoqueveicMmc = registroBase.CodigoEstoqueveicMmc;
            CorDenatran = registroBase.CorDenatran;
            IdIcarros = registroBase.IdIcarros;
            TipoPintura = registroBase.TipoPintura;
        }
    }
}
