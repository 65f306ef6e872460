/*
 * Defines the payloads PreparaFrame returns: the screen result with option lists and required
 * fields, a holder of per-component states, and the row types for the category, region, option and
 * fleet-size lists. JsonProperty attributes fix the serialized names, mostly with an "Fcds" prefix
 * or in lowercase, so the C# names can be renamed without changing the JSON.
 */
using MelveLin.DTO.Models.Geral;
using Newtonsoft.Json;
using System.Collections.Generic;


namespace MelveLin.Faturamento.Modulo
{
    /// <summary>
    /// Acao, MensagemErro and Status carry no JsonProperty, so they serialize under their C# names;
    /// PreparaFrame sets none of the three.
    /// </summary>
    public class PreparaFrameResult
    {
        [JsonProperty("FcdsDadosClientesCategoria")]
        public IList<FcdsDadosClientesCategoriaResult> DadosClientesCategoria { get; set; }

        [JsonProperty("FcdsCamposFatCli")]
        public IList<MelveLin.DTO.Models.Faturamento.CamposObrigatorios> CamposFatCli { get; set; }

        /// <summary>
        /// Defaults to an empty string, so it serializes as "" rather than null.
        /// </summary>
        public string MensagemErro { get; set; } = string.Empty;

        [JsonProperty("FcdsTratamento")]
        public IList<SelectListItem> Tratamento { get; set; }

        [JsonProperty("FcdsTipoCliente")]
        public IList<SelectListItem> TipoCliente { get; set; }

        [JsonProperty("FcdsEstadoCivil")]
        public IList<SelectListItem> EstadoCivil { get; set; }

        [JsonProperty("FcdsDadosClientesRegiao")]
        public IList<FcdsDadosClientesRegiaoResult> DadosClientesRegiao { get; set; }

        [JsonProperty("FcdsTipoVeiculo")]
        public IList<SelectListItem> TiposVeiculos { get; set; }

        [JsonProperty("FcdsDadosClienteFrota")]
        public IList<TamanhoFrotaListItem> DadosClienteFrota { get; set; }

        [JsonProperty("FcdsCorrespondencia")]
        public IList<SelectListItem> Correspondencia { get; set; }

        [JsonProperty("FComponentesDadosCliente")]
        public ComponentesDadosClienteResult ComponentesDadosCliente { get; set; }

        public int Acao { get; set; }

        [JsonProperty("FcdsCamposPesJur")]
        public IList<MelveLin.DTO.Models.Faturamento.CamposObrigatorios> CamposPesJur { get; set; }

        [JsonProperty("FcdsCamposPesFis")]
        public IList<MelveLin.DTO.Models.Faturamento.CamposObrigatorios> CamposPesFis { get; set; }

        public string Status { get; set; } = string.Empty;

        [JsonProperty("FcdsTipoVia")]
        public IList<GerTipoviaModel> TiposVias { get; set; }

        /// <summary>
        /// A char defaults to '\0' until set; PreparaFrame always assigns it.
        /// </summary>
        public char StatusVendedor { get; set; }
    }

    /// <summary>
    /// Holds the Enabled, ReadOnly, Visible, TabVisible and Caption settings that AbreConfiguracoes
    /// writes for each screen component.
    /// </summary>
    public class ComponentesDadosClienteResult
    {
        /// <summary>
        /// Properties without JsonProperty keep their PascalCase names in the JSON, unlike the
        /// camel-case names further down.
        /// </summary>
        public ComponentesVisiveis GrupoEndereco1 { get; set; }
        public ComponentesVisiveis GrupoEndereco2 { get; set; }
        public ComponentesVisiveis GrupoEnd { get; set; }
        public ComponentesVisiveis Placa { get; set; }
        public ComponentesVisiveis TipoCliente { get; set; }
        public ComponentesVisiveis SegmentoPadrao { get; set; }
        public ComponentesVisiveis Categoria { get; set; }
        [JsonProperty("btnSMS")]
        public ComponentesVisiveis BtnSMS { get; set; }
        [JsonProperty("tstAnaliseCredito")]
        public ComponentesVisiveis TstAnaliseCredito { get; set; }
        [JsonProperty("lblClienteNaoAlteravel")]
        public ComponentesVisiveis LblClienteNaoAlteravel { get; set; }
        [JsonProperty("ckbAceitaContato")]
        public ComponentesVisiveis CkbAceitaContato { get; set; }
        [JsonProperty("dbModelo1")]
        public ComponentesVisiveis DbModelo1 { get; set; }
        [JsonProperty("dbModelo2")]
        public ComponentesVisiveis DbModelo2 { get; set; }
        [JsonProperty("dbCor")]
        public ComponentesVisiveis DbCor { get; set; }
        /// <summary>
        /// The serialized name keeps its uppercase part, so the client must read "dbANO_FABRICACAO"
        /// exactly.
        /// </summary>
        [JsonProperty("dbANO_FABRICACAO")]
        public ComponentesVisiveis DbAnoFabricacao { get; set; }
        [JsonProperty("dbAnoModelo")]
        public ComponentesVisiveis DbAnoModelo { get; set; }
        [JsonProperty("dbCombustivel")]
        public ComponentesVisiveis DbCombustivel { get; set; }
        [JsonProperty("dbDataVenda")]
        public ComponentesVisiveis DbDataVenda { get; set; }
        [JsonProperty("dbDataEntrega")]
        public ComponentesVisiveis DbDataEntrega { get; set; }
        [JsonProperty("dbTipoVeiculo")]
        public ComponentesVisiveis DbTipoVeiculo { get; set; }
        [JsonProperty("dbData1Venda")]
        public ComponentesVisiveis DbData1Venda { get; set; }
        public ComponentesVisiveis N5 { get; set; }
        public ComponentesVisiveis ConsultarHistorico1 { get; set; }

        /// <summary>
        /// Every property is allocated here; a new component property must be added too, or
        /// AbreConfiguracoes would throw NullReferenceException when it sets a flag on it.
        /// </summary>
        public ComponentesDadosClienteResult()
        {
            GrupoEndereco1 = new ComponentesVisiveis();
            GrupoEndereco2 = new ComponentesVisiveis();
            GrupoEnd = new ComponentesVisiveis();
            Placa = new ComponentesVisiveis();
            TipoCliente = new ComponentesVisiveis();
            SegmentoPadrao = new ComponentesVisiveis();
            Categoria = new ComponentesVisiveis();
            BtnSMS = new ComponentesVisiveis();
            TstAnaliseCredito = new ComponentesVisiveis();
            LblClienteNaoAlteravel = new ComponentesVisiveis();
            CkbAceitaContato = new ComponentesVisiveis();
            DbModelo1= new ComponentesVisiveis();
            DbModelo2= new ComponentesVisiveis();
            DbCor= new ComponentesVisiveis();
            DbAnoFabricacao= new ComponentesVisiveis();
            DbAnoModelo= new ComponentesVisiveis();
            DbCombustivel= new ComponentesVisiveis();
            DbDataVenda= new ComponentesVisiveis();
            DbDataEntrega= new ComponentesVisiveis();
            DbTipoVeiculo= new ComponentesVisiveis();
            DbData1Venda= new ComponentesVisiveis();
            N5= new ComponentesVisiveis();
            ConsultarHistorico1= new ComponentesVisiveis();
        }
    }

    /// <summary>
    /// Filled from the category query through its aliases Categoria, DesCategoriaCliente and
    /// DesSeguimento, and serialized in snake_case.
    /// </summary>
    public class FcdsDadosClientesCategoriaResult
    {
        [JsonProperty("categoria")]
        public int Categoria { get; set; }

        [JsonProperty("des_categoria_cliente")]
        public string DesCategoriaCliente{ get; set; }

        /// <summary>
        /// Null when the row's segment is outside 1–14.
        /// </summary>
        [JsonProperty("des_seguimento")]
        public string DesSeguimento { get; set; }
    }

    public class FcdsDadosClientesRegiaoResult
    {
        [JsonProperty("regiao")]
        public int Regiao { get; set; }

        [JsonProperty("des_regiao")]
        public string DesRegiao { get; set; }
    }

    /// <summary>
    /// Nome and Descricao are dropped from the JSON when null, so CodigoNome("C", "Comercial")
    /// serializes as {"codigo":"C","nome":"Comercial"} with no "descricao" key.
    /// </summary>
    public class SelectListItem
    {
        [JsonProperty("codigo")]
        public string Codigo { get; set; }

        [JsonProperty("nome", NullValueHandling = NullValueHandling.Ignore)]
        public string Nome { get; set; }

        [JsonProperty("descricao", NullValueHandling = NullValueHandling.Ignore)]
        public string Descricao { get; set; }

        public static SelectListItem CodigoNome(string codigo, string nome)
        {
            return new SelectListItem { Codigo = codigo, Nome = nome };
        }

        public static SelectListItem CodigoDescricao(string codigo, string descricao)
        {
            return new SelectListItem { Codigo = codigo, Descricao = descricao };
        }
    }

    /// <summary>
    /// TamanhoFrota is a string, so fleet-size codes reach the client as text even though they come
    /// from a database column.
    /// </summary>
    public class TamanhoFrotaListItem
    {
        [JsonProperty("tamanho_frota")]
        public string TamanhoFrota { get; set; }

        [JsonProperty("descricao")]
        public string Descricao { get; set; }
    }
}
