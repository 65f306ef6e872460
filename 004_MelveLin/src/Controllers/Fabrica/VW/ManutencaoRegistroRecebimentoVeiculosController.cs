using MelveLin.DTO.Models.Fabrica.VW;
using MelveLin.Fabrica.VW.Modulo;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo.Modulo;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Fabrica.VW
{
    /// <summary>
    /// Vehicle receipt records are keyed by company, reseller and chassis, matching the delete
    /// route below.
    /// </summary>
    [Route("Fabrica/VW/VwbRecebimentoVeiculo")]
    [ApiController]
    public class ManutencaoRegistroRecebimentoVeiculosController : MelveLinControllerBase<ManutencaoRegistroRecebimentoVeiculosController>
    {
        private readonly VwbRecebimentoVeiculoModulo modulo = new VwbRecebimentoVeiculoModulo();
        private const string rota = "Fabrica/VW/VwbRecebimentoVeiculo";

        #region Métodos de Acesso ao aquivo VwbRecebimentoVeiculo

        /// <summary>
        /// Método que obtem a lista de todos os registros no arquivo VwbRecebimentoVeiculo.
        /// </summary>
        [Infra.Atributos.HttpPostBeltaro("Lista")]
        public ActionResult<List<VwbRecebimentoVeiculoModel>> ListaRegistrosVwbRecebimentoVeiculo(FiltroWvVeiculoRecebimentoModel filtro)
        {
            // The list and the export take the same filter model, so both return the same set of
            // vehicles for the same filter.
            return Ok(modulo.ObterListaVwbRecebimentoVeiculo(filtro));
        }

        /// <summary>
        /// Método que obtem um registro específico no arquivo VwbRecebimentoVeiculo.
        /// </summary>
        [Infra.Atributos.HttpPostBeltaro("ObtemRegistro")]
        public ActionResult<VwbRecebimentoVeiculoModel> ObtemRegistroVwbRecebimentoVeiculo(VwbRecebimentoVeiculoBaseModel identificador)
        {
            return Ok(modulo.ObterRegistroVwbRecebimentoVeiculo(identificador));
        }

        /// <summary>
        /// Método que cria um registro no arquivo VwbRecebimentoVeiculo.
        /// </summary>
        [Infra.Atributos.HttpPostBeltaro("CriaRegistro", 412)]
        public ActionResult<string> CriaRegistroVwbRecebimentoVeiculo(VwbRecebimentoVeiculoModel registro)
        {
            return Ok(modulo.CriaRegistroVwbRecebimentoVeiculo(registro));
        }

        /// <summary>
        /// Método que atualiza um registro no arquivo VwbRecebimentoVeiculo.
        /// </summary>
        [Infra.Atributos.HttpPutBeltaro("AlteraRegistro", 412)]
        public ActionResult<string> AlteraRegistroVwbRecebimentoVeiculo(VwbRecebimentoVeiculoEstruturaUpdateModel registro)
        {
            return Ok(modulo.AlteraRegistroVwbRecebimentoVeiculo(registro.NovosDadosRegistro, registro.IdentificadorRegistro));
        }

        /// <summary>
        /// Método que deleta um registro no arquivo VwbRecebimentoVeiculo.
        /// </summary>
        [Infra.Atributos.HttpDeleteBeltaro("ExcluiRegistro/{empresa}/{revenda}/{chassi}", 412)]
        public ActionResult<string> ExcluiRegistroVwbRecebimentoVeiculo(int empresa, int revenda, string chassi)
        {
            return Ok(modulo.ExcluiRegistroVwbRecebimentoVeiculo(empresa, revenda, chassi));
        }

        /// <summary>
        /// Método que Cancela a data de transmissão do registro do arquivo VwbRecebimentoVeiculo.
        /// </summary>
        [Infra.Atributos.HttpPutBeltaro("CancelaDataTransmissao", 412)]
        public ActionResult<string> CancelaDataTransmissao(VwbRecebimentoVeiculoBaseModel registro)
        {
            // Clears only the transmission date of the identified record, so it can be transmitted
            // again; the record itself stays.
            return Ok(modulo.CancelaDataTransmissao(registro));
        }

        /// <summary>
        /// Método que Exporta o registro do arquivo VwbRecebimentoVeiculo.
        /// </summary>
        [Infra.Atributos.HttpPostBeltaro("Exportar", 412)]
        public ActionResult<SelRegistro> Exportar(FiltroWvVeiculoRecebimentoModel filtro)
        {
            return Ok(modulo.Exportar(filtro));
        }

        /// <summary>
        /// Método que obtêm a opção de seleção de registros no arquivo VeiCor.
        /// </summary>
        [Infra.Atributos.HttpPostBeltaro("SelRegistroCor", 412)]
        public ActionResult<SelRegistro> SelRegistroCor(VeiCorModulo filtro)
        {
            // Returns only the colors that are available, as the module method name states.
            return Ok(new VeiCorModulo().SelRegistroVeiCorDisponiveis(filtro));
        }

        /// <summary>
        /// Método que obtêm a opção de seleção de registros no arquivo VeiCombustivel.
        /// </summary>
        [Infra.Atributos.HttpPostBeltaro("SelRegistroCombustivel", 412)]
        public ActionResult<SelRegistro> SelRegistroCombustivel(VeiCombustivelModulo filtro)
        {
            return Ok(new VeiCombustivelModulo().SelRegistroVeiCombustivel(filtro));
        }

        /// <summary>
        /// dataInicial binds from the query string; listing starts from that date for the given
        /// company and reseller.
        /// </summary>
        [Infra.Atributos.HttpPostBeltaro("ListaVeiculos")]
        public ActionResult<List<VwbRecebimentoVeiculoModel>> ListaVeiculos(int empresa, int revenda, DateTime dataInicial)
        {
            return Ok(modulo.ListaVeiculos(empresa, revenda, dataInicial));
        }

        #endregion

    }
}
