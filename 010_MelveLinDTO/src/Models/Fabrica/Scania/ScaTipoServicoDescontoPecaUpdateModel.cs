/*
 * Builds a parts-discount update that holds each of the four key fields twice, as the original and
 * as the new value, together with the new PerDesconto and DtaAtualizacao. The structure class
 * below carries the same inputs as two separate objects whose types match the constructor's
 * parameters.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text.Json.Serialization;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaTipoServicoDescontoPecaUpdateModel : ScaTipoServicoDescontoPecaModel
    {
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }
        public string OriginalTipoServico { get; set; }
        public int OriginalCategoriaPeca { get; set; }

        /// <summary>
        /// Key fields come from both arguments, but PerDesconto and DtaAtualizacao come only from
        /// registroBase, so registroOriginal needs just its key. Example: moving CategoriaPeca 10
        /// to 12 gives OriginalCategoriaPeca 10 and CategoriaPeca 12.
        /// </summary>
        public ScaTipoServicoDescontoPecaUpdateModel(ScaTipoServicoDescontoPecaModel registroBase, ScaTipoServicoDescontoPecaBaseModel registroOriginal)
        {
            OriginalEmpresa = registroOriginal.Empresa;
            Empresa = registroBase.Empresa;
            OriginalRevenda = registroOriginal.Revenda;
            Revenda = registroBase.Revenda;
            OriginalTipoServico = registroOriginal.TipoServico;
            TipoServico = registroBase.TipoServico;
            OriginalCategoriaPeca = registroOriginal.CategoriaPeca;
            CategoriaPeca = registroBase.CategoriaPeca;
            PerDesconto = registroBase.PerDesconto;
            DtaAtualizacao = registroBase.DtaAtualizacao;
        }
    }

    public class ScaTipoServicoDescontoPecaEstruturaUpdateModel
    {
        public ScaTipoServicoDescontoPecaModel NovosDadosRegistro { get; set; }
        public ScaTipoServicoDescontoPecaBaseModel IdentificadorRegistro { get; set; }
    }
}
