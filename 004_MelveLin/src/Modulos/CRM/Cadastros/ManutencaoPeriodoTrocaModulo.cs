/*
 * Reads and writes CAC_PERIODO_TROCA rows, each keyed by EMPRESA, REVENDA and PERIODO_TROCA.
 * GetLista returns the rows for one company and resale, mapped onto ManutencaoPeriodoTrocaModels
 * through column aliases. Post gets a new PERIODO_TROCA from FuncoesGerais before it inserts, and
 * Put and Delete address one row by the full key. Post and Put bind the descriptive columns as
 * named parameters and write the key values straight into the SQL text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.CRM.Cadastros;
using MelveLin.Geral;
using MelveLin.Utils;

namespace MelveLin.Modulos.CRM.Cadastros
{
    public class ManutencaoPeriodoTrocaModulo
    {
        /// <summary>
        /// Used only by Post, to obtain the next PERIODO_TROCA number.
        /// </summary>
        private readonly FuncoesGerais funcoes = new FuncoesGerais();

        public List<ManutencaoPeriodoTrocaModels> GetLista(int Empresa, int Revenda)
        {
            // The lower-case aliases match the model's property names so ObterLista can fill each
            // object; rows come back in PERIODO_TROCA order.
            var query = $@"select EMPRESA as empresa, REVENDA as revenda, PERIODO_TROCA as periodoTroca, DES_PERIODO as desPeriodo, MARCA as marca, 
                            MODELO as modelo, FAMILIA as familia,
                            FAMILIA_GRUPO as familiaGrupo, TIPO_PERIODO as tipoPeriodo, 
                            PERIODO as periodo,  VERIFICA_KM_VEICULO as verificaKmVeiculo 
                            from CAC_PERIODO_TROCA where EMPRESA = {Empresa} and REVENDA = {Revenda} order by PERIODO_TROCA";
            return Conexao.GetInstance().ObterLista<ManutencaoPeriodoTrocaModels>(query);

        }

        public string[,] GetPeriodoConsiderado(int Empresa, int Revenda)
        {
            var query =
            "select TIPO_MARCA from GER_REVENDA where EMPRESA =" + Empresa + " and REVENDA =" + Revenda;

            Conexao.GetInstance().GetData(query);

            // Returns a fixed three-row table; in each row column 0 holds the period type code and
            // column 1 its display label.
            var TipoPeriodo = new string[,] { { "K", "Horímetro" }, { "F", "Data de Fabricação" }, { "V", "Data de Venda" } };

            return TipoPeriodo;
        }

        public void Post(int Empresa, int Revenda, Object desPeriodo, Object marca, Object modelo, Object familia, Object familiaGrupo, Object tipoPeriodo
            , Object periodo, Object verificaKMVeiculo)
        {
           // The number is requested for this EMPRESA and REVENDA pair on
           // CAC_PERIODO_TROCA.PERIODO_TROCA, and it is needed before the insert text can be
           // built.
           var PeriodoTroca = funcoes.BuscaProximoNumero(Empresa, Revenda, "CAC_PERIODO_TROCA", "PERIODO_TROCA");
            var query =
            "insert into CAC_PERIODO_TROCA (EMPRESA, REVENDA, PERIODO_TROCA, DES_PERIODO, MARCA, MODELO, FAMILIA, FAMILIA_GRUPO, TIPO_PERIODO, PERIODO, VERIFICA_KM_VEICULO) values (" + Empresa + "," + Revenda + "," + PeriodoTroca
                 + ",:desPeriodo"
                 + ",:marca"
                 + ",:modelo"
                 + ",:familia"
                 + ",:familiaGrupo"
                 + ",:tipoPeriodo"
                 + ",:periodo"
                 + ",:verificaKMVeiculo"
                 + ")";

            // Each object argument is sent as its ToString() text, and a null argument stays null
            // so the column receives NULL; the property names here must match the :placeholders in
            // the SQL.
            Conexao.GetInstance().Execute(query, new
            {
                desPeriodo = desPeriodo?.ToString(),
                marca = marca?.ToString(),
                modelo = modelo?.ToString(),
                familia = familia?.ToString(),
                familiaGrupo = familiaGrupo?.ToString(),
                tipoPeriodo = tipoPeriodo?.ToString(),
                periodo = periodo?.ToString(),
                verificaKMVeiculo = verificaKMVeiculo?.ToString()
            });
        }

        public void Put(int Empresa, int Revenda, int periodoTroca, object desPeriodo, object marca, object modelo, object familia, object familiaGrupo, object tipoPeriodo, object periodo, object verificaKMVeiculo)
        {
            // Only the descriptive columns change and the key columns are in the WHERE clause, so
            // a periodoTroca that matches no row updates nothing.
            var query =
                "update CAC_PERIODO_TROCA set DES_PERIODO =:desPeriodo,MARCA =:marca,MODELO =:modelo,FAMILIA =:familia,FAMILIA_GRUPO =:familiaGrupo,TIPO_PERIODO =:tipoPeriodo,PERIODO =:periodo,VERIFICA_KM_VEICULO =:verificaKMVeiculo" +
                " where EMPRESA =" + Empresa + " and REVENDA =" + Revenda + " and PERIODO_TROCA =" + periodoTroca;

            Conexao.GetInstance().Execute(query, new
            {
                desPeriodo = desPeriodo?.ToString(),
                marca = marca?.ToString(),
                modelo = modelo?.ToString(),
                familia = familia?.ToString(),
                familiaGrupo = familiaGrupo?.ToString(),
                tipoPeriodo = tipoPeriodo?.ToString(),
                periodo = periodo?.ToString(),
                verificaKMVeiculo = verificaKMVeiculo?.ToString()
            });
        }

        public void Delete(int Empresa, int Revenda, int PeriodoTroca) 
        {
            // Removes the single row identified by the three key values.
            var query =
                "delete from CAC_PERIODO_TROCA where Empresa =" + Empresa + " and REVENDA =" + Revenda + " and PERIODO_TROCA =" + PeriodoTroca;

            Conexao.GetInstance().ManipulasiData(query);
        }
    }
}
