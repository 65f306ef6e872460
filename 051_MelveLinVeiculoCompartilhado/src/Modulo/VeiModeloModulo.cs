/*
 * Exposes vehicle model lookups by forwarding each call to a separate module held in a field,
 * adding no logic of its own. Those module instances are created when this object is constructed
 * and are used only by their matching method. Two of the forwarding calls fix their last argument
 * to false instead of letting the caller choose it.
 */
using MelveLin.DTO.Models.Fabrica.GM;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Fabrica.GM.Modulo;
using MelveLin.Fabrica.Lorneren.Modulo;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils.CNPComponentes;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.VeiculoCompartilhado.Modulo
{
    public class VeiModeloModulo : BaseModulo
    {
        private OfiModeloServicoModulo ofiModeloServicoModulo = new OfiModeloServicoModulo();
        private HonMyLornerenMMVModulo honMyLornerenMMVModulo = new HonMyLornerenMMVModulo();
        private readonly ManutencaoModelosGsaModulo manutencaoModelosGsaModulo = new ManutencaoModelosGsaModulo();
        /// <summary>
        /// The type is written with its full namespace because it has the same name as this class.
        /// </summary>
        private MelveLin.Veiculo.Modulo.VeiModeloModulo veiModeloModulo = new MelveLin.Veiculo.Modulo.VeiModeloModulo();

        /// <summary>
        /// The caller cannot change the second argument, which is always false.
        /// </summary>
        public SelRegistro ObterSelRegistroModelosVeiculoServico(int empresa)
            => ofiModeloServicoModulo.ObterSelRegistroModelosVeiculoServico(empresa, false);

        public SelRegistro SelRegistroHondMyLornerenMMV(BuscaSelRegistro pFiltro)
            => honMyLornerenMMVModulo.SelRegistroHondMyLornerenMMV(pFiltro, false);

        public List<ObterModeloGSAResponseModel> ObterModeloGSA(ObterModeloGSARequestModel pFiltro)
            => manutencaoModelosGsaModulo.ObterModeloGSA(pFiltro);

        /// <summary>
        /// The transaction is passed through unchanged, so when the caller omits it, null is passed
        /// on.
        /// </summary>
        public DadosPreAvaliacao RetornaDadosPreAvaliacao(int cliente, IDbTransaction transaction = null)
            => veiModeloModulo.RetornaDadosPreAvaliacao(cliente, transaction);
    }
}
