/*
 * Builds a service-discount update that holds each of the four key fields twice, as the original
 * and as the new value, together with the new PerDesconto and DtaAtualizacao. The structure class
 * below carries the same inputs as two separate objects whose types match the constructor's
 * parameters.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text.Json.Serialization;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaTipoServicoDescontoServUpdateModel : ScaTipoServicoDescontoServModel
    {
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }
        public string OriginalTipoServico { get; set; }
        public int OriginalCategoriaServico { get; set; }

        /// <summary>
        /// Key fields come from both arguments, but PerDesconto and DtaAtualizacao come only from
        /// registroBase. Example: changing TipoServico from "A1" to "B2" gives OriginalTipoServico
        /// "A1" and TipoServico "B2". A null argument throws NullReferenceException.
        /// </summary>
        public ScaTipoServicoDescontoServUpdateModel(ScaTipoServicoDescontoServModel registroBase, ScaTipoServicoDescontoServBaseModel registroOriginal)
        {
            OriginalEmpresa = registroOriginal.Empresa;
            Empresa = registroBase.Empresa;
            OriginalRevenda = registroOriginal.Revenda;
            Revenda = registroBase.Revenda;
            OriginalTipoServico = registroOriginal.TipoServico;
            TipoServico = registroBase.TipoServico;
            OriginalCategoriaServico = registroOriginal.CategoriaServico;
            CategoriaServico = registroBase.CategoriaServico;
            PerDesconto = registroBase.PerDesconto;
            DtaAtualizacao = registroBase.DtaAtualizacao;
        }
    }

    public class ScaTipoServicoDescontoServEstruturaUpdateModel
    {
        public ScaTipoServicoDescontoServModel NovosDadosRegistro { get; set; }
        public ScaTipoServicoDescontoServBaseModel IdentificadorRegistro { get; set; }
    }
}
