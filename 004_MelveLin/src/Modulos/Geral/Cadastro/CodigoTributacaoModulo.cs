/*
 * Builds and runs a lookup selector over GER_CODIGO_TRIBUTACAO, filtered by the Empresa property,
 * and uses Indice to choose between a single-choice and a multiple-choice layout. It also checks
 * whether a given company and tax code pair already exists. The two string helpers render values
 * as SQL literal text and give the bare word null for null input.
 */
using MelveLin.DTO.Models.Geral.CodigoTributacao;
using MelveLin.Infra;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Newtonsoft.Json;
using System;
using System.Data;

namespace MelveLin.Modulos.Geral.Cadastro
{
    public class CodigoTributacaoModulo : BuscaSelRegistro
    {
        /// <summary>
        /// Interpolated straight into the selector's WHERE EMPRESA filter, so it must be set before
        /// SelRegistroCodigoTributacao is called.
        /// </summary>
        public int? Empresa { get; set; }
        /// <summary>
        /// Excluded from Newtonsoft JSON serialization. It picks the selector layout: 0 is single
        /// choice keyed by code and description, and 1 is multiple choice keyed by code alone.
        /// </summary>
        [JsonIgnore]
        public int Indice { get; set; }

        public DataSet dataSet { get; private set; }
        public string NumberToString(object parametro)
        {
            if (parametro == null)
            {
                return "null";
            }
            return parametro.ToString();
        }

        /// <summary>
        /// Wraps the value in single quotes for use as a SQL text literal, so SP becomes 'SP'. Null
        /// gives the unquoted word null, so the statement receives NULL rather than a string.
        /// </summary>
        public string CharToString(Object parametro)
        {
            if (parametro == null)
            {
                return "null";
            }
            return "'" + parametro.ToString() + "'";
        }

        /// <summary>
        /// Returns true when Obter maps a row for the company and tax code pair, and false when it
        /// yields null.
        /// </summary>
        public bool VerificaBanco(int empresa, int codTributacao)
        {
            string comandoSQL = $"SELECT * FROM GER_CODIGO_TRIBUTACAO WHERE EMPRESA = {empresa} AND CODIGO_TRIBUTACAO = {codTributacao}";
            gerCodigoTributacaoModels verificaBanco = Conexao.GetInstance().Obter<gerCodigoTributacaoModels>(comandoSQL, true);

            return verificaBanco != null;
        }

        public static SelRegistro SelRegistroCodigoTributacao(CodigoTributacaoModulo pFiltro)
        {
            // INICIALIZA CLASSE PARA BUSCA DE VALORES
            SelRegistro registroSelecao = new SelRegistro
            {
                fChaveTipoString = false,
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fSelecionados = pFiltro.Selecionados,
                fIndice = 0,
                fCaption = "Seleção de Código de Tributação"
            };

            switch (pFiltro.Indice)
            {
                case 0:
                    registroSelecao.fCampoChave = "Código;Descrição";
                    registroSelecao.fCommandText = $@"SELECT 
                                            CODIGO_TRIBUTACAO, 
                                            DES_CODIGO_TRIBUTACAO
                                         FROM GER_CODIGO_TRIBUTACAO 
                                            WHERE EMPRESA = {pFiltro.Empresa}";
                    registroSelecao.Colunas = new string[] { "Código", "Descrição" };
                    registroSelecao.fMultiplaEscolha = false;
                    break;
                case 1:
                    registroSelecao.fCampoChave = "Código";
                    registroSelecao.fSeparadorRegistro = ", ";
                    registroSelecao.fCommandText = $@"SELECT CODIGO_TRIBUTACAO, 
                                                         DES_CODIGO_TRIBUTACAO
                                                    FROM GER_CODIGO_TRIBUTACAO 
                                                   WHERE EMPRESA = {pFiltro.Empresa}";
                    registroSelecao.Colunas = new string[] { "Código", "Descrição" };
                    registroSelecao.fMultiplaEscolha = true;
                    break;
            }

            registroSelecao.execute();

            return registroSelecao;
        }
    }
}
