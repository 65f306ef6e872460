/*
 * Maintains the CTB_DIVISAO_CONTABIL table of accounting division types for an empresa and
 * revenda, and supplies the fixed lists of division codes. Listing and writes go through the
 * shared Conexao instance. The before-image read for updates and deletes goes through the
 * inherited DbContext. Every write is followed by GravaLogAlteracao with an operation code and an
 * "empresa-revenda-tipoDivisao" key.
 */
using MelveLin.DTO.Interfaces.Contabilidade;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Contabilidade;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Contabilidade.Modulo
{
    public class DivisaoContabilModulo : BaseModulo
    {
        #region PROPRIEDADES 
        private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();
        #endregion

        #region METODOS

        /// <summary>
        /// Shared column list for the before-image reads in Put and Delete; the lower-case aliases
        /// are the names the result is mapped by, and callers append their own where clause.
        /// </summary>
        static string GetSelectString()
        {
            var sb = $@"select EMPRESA as empresa, 
                            REVENDA as revenda, 
                            TIPO_DIVISAO as tipoDivisao, 
                            DIVISAO_PAI as divisaoPai, 
                            NIVEL as nivel, 
                            DES_TIPO_DIVISAO as descricaoTipoDivisao 
                       from CTB_DIVISAO_CONTABIL ";
            return sb;
        }

        /// <summary>
        /// Same columns as GetSelectString, filtered by empresa and revenda (integers written into
        /// the text) and ordered by TIPO_DIVISAO.
        /// </summary>
        public List<divisaoContabilModels> GetLista(int empresa, int revenda)
        {

            string sqlCmd = $@"select EMPRESA AS empresa, 
                        REVENDA AS revenda, 
                        TIPO_DIVISAO AS tipoDivisao, 
                        DIVISAO_PAI AS divisaoPai, 
                        NIVEL AS nivel, 
                        DES_TIPO_DIVISAO AS descricaoTipoDivisao from ctb_divisao_contabil where empresa = {empresa} and REVENDA = {revenda} ORDER BY TIPO_DIVISAO";

            return Conexao.GetInstance().ObterLista<divisaoContabilModels>(sqlCmd);
        }

        /// <summary>
        /// Nine fixed type codes, including 'O' (revenda origem) and 'X' (sem divisão); the parent
        /// list below offers only seven and leaves out those two.
        /// </summary>
        public List<TipoDivisaoModel> GetListaTipoDivisao()
        {
            var listaTipoDivisao = new List<TipoDivisaoModel>()
            {
                ReturnTipoDivisao("CATEGORIA", 'G'),
                ReturnTipoDivisao("CENTRO CUSTO", 'C'),
                ReturnTipoDivisao("FONTE FORNECEDORA", 'F'),
                ReturnTipoDivisao("MODALIDADE OPERAÇÃO", 'M'),
                ReturnTipoDivisao("REVENDA", 'R'),
                ReturnTipoDivisao("REVENDA ORIGEM", 'O'),
                ReturnTipoDivisao("SEÇÃO", 'S'),
                ReturnTipoDivisao("TIPO DO ITEM", 'T'),
                ReturnTipoDivisao("SEM DIVISÃO", 'X'),
            };
            return listaTipoDivisao;
        }


        public static TipoDivisaoModel ReturnTipoDivisao(string nome, char value)
        {
            TipoDivisaoModel Divisao = new TipoDivisaoModel()
            {
                descricaoTipoDivisao = nome,
                tipoDivisao = value,
            };
            return Divisao;
        }
        public List<DivisaoPai> GetListaDivisaoPai()
        {
            var listaDivisaoPai = new List<DivisaoPai>()
            {
                ReturnDivisao("CATEGORIA", 'G'),
                ReturnDivisao("CENTRO CUSTO", 'C'),
                ReturnDivisao("FONTE FORNECEDORA", 'F'),
                ReturnDivisao("MODALIDADE OPERACAO", 'M'),
                ReturnDivisao("REVENDA", 'R'),
                ReturnDivisao("SEÇÃO", 'S'),
                ReturnDivisao("TIPO DO ITEM", 'T')
            };
            return listaDivisaoPai;
        }
        public static DivisaoPai ReturnDivisao(string nome, char value)
        {
            DivisaoPai Divisao = new DivisaoPai()
            {
                ValueDivisao = value,
                DescricaoDivisaoPai = nome,
            };
            return Divisao;
        }
        public void Post(divisaoContabilModels divisaoContabil)
        {

            string sqlCmd = @"insert into ctb_divisao_contabil(EMPRESA, REVENDA, TIPO_DIVISAO, DIVISAO_PAI, NIVEL, DES_TIPO_DIVISAO) values 
                            (:empresa, :revenda, :tipoDivisao, :divisaoPai, :nivel, :descricaoTipoDivisao)";

            Conexao.GetInstance().Execute<divisaoContabilModels>(sqlCmd, divisaoContabil);
            // The log receives the new model as both the before and the after image, since no
            // earlier row exists, under code "I".
            _funcoesGerais.GravaLogAlteracao(divisaoContabil.empresa, divisaoContabil.revenda, "I", "CTB_DIVISAO_CONTABIL",
                $"{divisaoContabil.empresa}-{divisaoContabil.revenda}-{divisaoContabil.tipoDivisao}", divisaoContabil, divisaoContabil);
        }

        public void Put(divisaoContabilModels divisaoContabil, string tipoDivisaoAntigo)
        {

            // The old row is read by its previous TIPO_DIVISAO before the update, because the
            // update may change that key and the log needs the prior values.
            string sqlCmdSelect = $@"{GetSelectString()}
                                        where EMPRESA = {divisaoContabil.empresa} 
                                          and REVENDA = {divisaoContabil.revenda} 
                                          and TIPO_DIVISAO = :tipoDivisaoAntigo";

            var divisaoContabilAntiga = DbContext.Obter<divisaoContabilModels>(sqlCmdSelect, new { tipoDivisaoAntigo });

            // The old type is written into the statement as a literal with each single quote
            // doubled, while the new values bind from the model's properties; the row is matched
            // by empresa, revenda and the old type.
            string sqlCmd = @"update ctb_divisao_contabil set 
                            TIPO_DIVISAO = :tipoDivisao,
                            DIVISAO_PAI = :divisaoPai, 
                            NIVEL = :nivel, 
                            DES_TIPO_DIVISAO = :descricaoTipoDivisao 
                            where empresa = :empresa and REVENDA = :revenda and TIPO_DIVISAO = '" + tipoDivisaoAntigo?.Replace("'", "''") + "'";

            Conexao.GetInstance().Execute<divisaoContabilModels>(sqlCmd, divisaoContabil);
            // Logged as "A" under a key built from the new tipoDivisao, with the row read
            // beforehand as the prior image.
            _funcoesGerais.GravaLogAlteracao(divisaoContabil.empresa, divisaoContabil.revenda, "A", "CTB_DIVISAO_CONTABIL",
                $"{divisaoContabil.empresa}-{divisaoContabil.revenda}-{divisaoContabil.tipoDivisao}", divisaoContabilAntiga, divisaoContabil);
        }

        public void Delete(int empresa, int revenda, string tipoDivisao)
        {
            // Read before the delete, since afterwards the row is gone; the log then gets this
            // prior row as both images under code "E".
            string sqlCmdSelect = $@"{GetSelectString()}
                                        where EMPRESA = {empresa} 
                                          and REVENDA = {revenda} 
                                          and TIPO_DIVISAO = :tipoDivisao";

            var divisaoContabilAntiga = DbContext.Obter<divisaoContabilModels>(sqlCmdSelect, new { tipoDivisao });

            // empresa and revenda go in as integers, and tipoDivisao as a quoted literal with
            // single quotes doubled.
            var sqlCmd = $"delete from CTB_DIVISAO_CONTABIL where empresa = {empresa} and REVENDA = {revenda} and tipo_divisao = '{tipoDivisao?.Replace("'", "''")}'";

            Conexao.GetInstance().ManipulasiData(sqlCmd);
            _funcoesGerais.GravaLogAlteracao(empresa, revenda, "E", "CTB_DIVISAO_CONTABIL",
                $"{empresa}-{revenda}-{tipoDivisao}", divisaoContabilAntiga, divisaoContabilAntiga);
        }

        #endregion
    }
}
