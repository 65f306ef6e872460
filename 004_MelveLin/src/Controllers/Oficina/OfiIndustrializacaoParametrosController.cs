using Microsoft.AspNetCore.Mvc;

using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Veiculos;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.Oficina.Modulo;
using MelveLin.Infra.Atributos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Geral.Modulos;
using MelveLin.Veiculos.Modulos;
using MelveLin.Veiculo.Modulo;
using MelveLin.Pecas.Modulos;
using MelveLin.Faturamento.Modulo;
using MelveLin.Modulos.Faturamento;

namespace MelveLin.Controllers.Oficina
{
    /// <summary>
    /// Classe controladora da api oisx335
    /// </summary>
    [ApiController]
    [Route("Oficina/OfiIndustrializacaoParametros")]
    public class OfiIndustrializacaoParametrosController : MelveLinControllerBase<OfiIndustrializacaoParametrosController>
    {
        /// <summary>
        /// Used only by ObterRegistro and SalvarRegistro; the lookup actions below declare a local
        /// named modulo that hides this field.
        /// </summary>
        readonly OfiParametroIndModulo modulo = new OfiParametroIndModulo();

        /// <summary>
        /// Busca um registro de parâmetro de industrialização
        /// </summary>
        /// <param name="registro"></param>
        /// <returns></returns>
        [HttpPostBeltaro("ObterRegistro")]
        public ActionResult<OfiParametroIndModel> ObterRegistroOfiParametroInd(OfiIndustrializacaoParametrosModel registro)
        {
            // No try/catch in this controller, so errors are left to the base class or the
            // HttpPostBeltaro attribute rather than being mapped here.
            return Ok(modulo.ObterRegistroOfiParametroInd(registro));
        }

        /// <summary>
        /// Salva um registro de parâmetro de industrialização
        /// </summary>
        /// <param name="registro"></param>
        /// <returns></returns>
        [HttpPostBeltaro("SalvarRegistro")]
        public ActionResult<string> SalvarOfiParametroInd(OfiParametroIndModel registro)
        {
            return Ok(modulo.SalvarOfiParametroInd(registro));
        }

        /// <summary>
        /// SelRegistro do veículo
        /// </summary>
        /// <param name="filtro"></param>
        /// <returns></returns>
        [HttpPostBeltaro("ObterSelRegistroVeiculoPadrao")]
        public ActionResult<SelRegistro> SelRegistroVeiculoPadrao(SelRegistroVeiculoPadraoRequest filtro)
        {
            // This local hides the class field, and the lookup comes from the owner-change module,
            // not the industrialization module.
            var modulo = new OfiFichaProprietarioModulo();
            var sel = modulo.SelRegistroVeiculoPadrao(filtro);
            return Ok(sel);
        }

        /// <summary>
        /// SelRegistro do Usuario Padrão
        /// </summary>
        /// <param name="filtro"></param>
        /// <returns></returns>
        [HttpPostBeltaro("ObterSelRegistroUsuarioSelecionado")]
        public ActionResult<SelRegistro> SelRegistroSelecaoUsuario(OfiIndustrializacaoParametrosModel filtro)
        {
            var modulo = new GerUsuarioModulo();
            var sel = modulo.SelRegistroSelecaoUsuario(filtro);
            return Ok(sel);
        }

        /// <summary>
        /// SelRegistro Código de tributação
        /// </summary>
        /// <param name="empresa"></param>
        /// <returns></returns>
        [HttpPostBeltaro("ObterSelRegistroGetCodigoTributacao")]
        public ActionResult<SelRegistro> SelRegistroGetCodigoTributacao(int empresa)
        {
            var modulo = new GerCodigoTributacaoModulo();
            // The only difference from ObterSelRegistroCodigoTributacao is this first argument,
            // true here and false there; keep the two in step when changing either.
            var sel = modulo.SelRegistroGerCodigoTributacao(true, empresa);
            return Ok(sel);
        }

        /// <summary>
        /// SelRegistro Código de tributação 2
        /// </summary>
        /// <param name="empresa"></param>
        /// <returns></returns>
        [HttpPostBeltaro("ObterSelRegistroCodigoTributacao")]
        public ActionResult<SelRegistro> SelRegistroCodigoTributacao(int empresa)
        {
            var modulo = new GerCodigoTributacaoModulo();
            // Same lookup as ObterSelRegistroGetCodigoTributacao with the flag set to false.
            var sel = modulo.SelRegistroGerCodigoTributacao(false, empresa);
            return Ok(sel);
        }

        /// <summary>
        /// SelRegistro Fórmula de Custeio
        /// </summary>
        /// <param name="filtro"></param>
        /// <returns></returns>
        [HttpPostBeltaro("ObterSelRegistroFormulaCusteio")]
        public ActionResult<SelRegistro> SelRegistroFormulaCusteio(SelRegistroFormulaCusteioRequest filtro)
        {
            var modulo = new VeiFormulaCusteioModulo();
            // The false second argument is fixed for every caller of this route; clients cannot
            // change it.
            var sel = modulo.SelRegistroFormulaCusteio(filtro, false);
            return Ok(sel);
        }

        /// <summary>
        /// SelRegistro Tipo Comercialização
        /// </summary>
        /// <param name="filtro"></param>
        /// <returns></returns>
        [HttpPostBeltaro("ObterSelRegistroTipoComercializacao")]
        public ActionResult<SelRegistro> SelRegistroTipoComercializacao(SelRegistroTipoComercializacaoRequest filtro)
        {
            var modulo = new VeiTipoComercializacaoModulo();
            var sel = modulo.SelRegistroTipoComercializacao(filtro, false);
            return Ok(sel);
        }

        /// <summary>
        /// SelRegistro Categoria de Veículo
        /// </summary>
        /// <param name="filtro"></param>
        /// <returns></returns>
        [HttpPostBeltaro("ObterSelRegistroCategoriaVeiculo")]
        public ActionResult<SelRegistro> SelRegistroCategoriaVeiculo(SelRegistroCategoriaVeiculoModel filtro)
        {
            var modulo = new VeiCategoriaVeiculoModulo();
            // The extra arguments false and 1 are fixed here; the situation lookup passes the same
            // pair.
            var sel = modulo.SelRegistroCategoriaVeiculo(filtro, false, 1);
            return Ok(sel);
        }

        /// <summary>
        /// SelRegistro Situação Inicial Veículos
        /// </summary>
        /// <param name="filtro"></param>
        /// <returns></returns>
        [HttpPostBeltaro("ObterSelRegistroSituacaoInicialVeiculo")]
        public ActionResult<SelRegistro> SelRegistroSituacaoInicialVeiculo(SelRegistroVeiSituacaoRequest filtro)
        {
            var modulo = new VeiSituacaoModulo();
            // Passes false and 1 like the vehicle category lookup, while the parts lookups below
            // pass false and 0.
            var sel = modulo.SelRegistroSituacao(filtro, false, 1);
            return Ok(sel);
        }
        /// <summary>
        /// SelRegistro Marca ou Modelo Veículos
        /// </summary>
        /// <param name="filtro"></param>
        /// <returns></returns>
        [HttpPostBeltaro("ObterSelRegistroMarca")]
        public ActionResult<SelRegistro> SelRegistroMarcaModel(BuscaSelRegistro filtro)
         {
            var modulo = new GerMarcaModulo();
            var sel = modulo.SelRegistroMarcaModel(filtro);
            return Ok(sel);
        }
        /// <summary>
        /// SelRegistro Grupo
        /// </summary>
        /// <param name="filtro"></param>
        /// <returns></returns>
        [HttpPostBeltaro("ObterSelRegistroGrupo")]
        public ActionResult<SelRegistro> SelRegistroGrupo(BuscaSelRegistro filtro)
        {
            var modulo = new PecGrupoModulo();
            var sel = modulo.SelRegistroGrupo(filtro);
            return Ok(sel);
        }
        /// <summary>
        /// SelRegistro Grupo Desconto 
        /// </summary>
        /// <param name="filtro"></param>
        /// <returns></returns>
        [HttpPostBeltaro("ObterSelRegistroGrupoDesconto")]
        public ActionResult<SelRegistro> SelRegistroGrupoDesconto(SelPecGrupoDescontoModel filtro)
        {
            var modulo = new PecGrupoDescontoModulo();
            // Fixed arguments false and 0, the same pair as the category lookup.
            var sel = modulo.SelPecGrupoDesconto(filtro, false, 0);
            return Ok(sel);
        }
        /// <summary>
        /// SelRegistro Categoria
        /// </summary>
        /// <param name="filtro"></param>
        /// <returns></returns>
        [HttpPostBeltaro("ObterSelRegistroCategoria")]
        public ActionResult<SelRegistro> SelRegistroCategoria(SelPecCategoriaModel filtro)
        {
            var modulo = new PecCategoriaModulo();
            var sel = modulo.SelPecCategoria(filtro, false, 0);
            return Ok(sel);
        }
        /// <summary>
        /// SelRegistro unidade medida
        /// </summary>
        /// <param name="filtro"></param>
        /// <returns></returns>
        [HttpPostBeltaro("ObterSelRegistroUnidadeMedida")]
        public ActionResult<SelRegistro> SelRegistroUnidadeMedida(BuscaSelRegistro filtro)
        {
            var modulo = new PecUnidadeMedidaModulo();
            var sel = modulo.SelRegistroUnidadeMedida(filtro);
            return Ok(sel);
        }
        /// <summary>
        /// SelRegistro tipo de transação
        /// </summary>
        /// <param name="filtro"></param>
        /// <returns></returns>
        [HttpPostBeltaro("ObterSelRegistroTipoTransacao")]
        public ActionResult<SelRegistro> SelRegistroTipoTransacao(SelregistroTipoTransacaoPorTipoRequest filtro)
        {
            var modulo = new FatTipoTransacaoModulo();
            var sel = modulo.SelRegistroTipoTransacaoPorTipo(filtro);
            return Ok(sel);
        }
        /// <summary>
        /// SelRegistro Via de Transporte
        /// </summary>
        /// <param name="filtro"></param>
        /// <returns></returns>
        [HttpPostBeltaro("ObterSelRegistroViaTransporte")]
        public ActionResult<SelRegistro> SelRegistroViaTransporte(FatViaTransporteSelRegistro filtro)
        {
            var modulo = new FatViaTransporteModulo();
            // The second argument 0 is fixed for every caller.
            var sel = modulo.ObterSelRegistro(filtro, 0);
            return Ok(sel);
        }
        /// <summary>
        /// SelRegistro Condição de pagamento
        /// </summary>
        /// <param name="filtro"></param>
        /// <returns></returns>
        [HttpPostBeltaro("ObterSelRegistroCondicaoPagamento")]
        public ActionResult<SelRegistro> SelRegistroCondicaoPagamento(FatCondicaoPagamento filtro)
        {
            // Called as a static method on the filter's own type, with 2 fixed, instead of through
            // a module instance like the other lookups.
            var sel = FatCondicaoPagamento.SelRegistroFatCondicaoPagamento(filtro, 2);
            return Ok(sel);
        }
        /// <summary>
        /// SelRegistro modelo de nota
        /// </summary>
        /// <param name="filtro"></param>
        /// <returns></returns>
        [HttpPostBeltaro("ObterSelRegistroModeloNF")]
        public ActionResult<SelRegistro> SelRegistroModeloNF(SelregistroModeloNfFiscal filtro)
        {
            var modulo = new FatModeloNfUsofiscalModulo();
            // The false argument is fixed here, as in the other lookups that take a flag.
            var sel = modulo.SelregistroModeloNfUsoFiscal(filtro, false);
            return Ok(sel);
        }
    }
}
