/*
 * Manages VEI_TIPO_COMERCIALIZACAO records per company and supplies lookup lists for their related
 * fields: financial indices, commercialization policies and payment conditions. Most reads and
 * writes go through BaseModulo's DbContext with named parameters. The reads taken before a delete
 * or an update build literal SQL and use the Conexao instance instead. Insert, update and delete
 * each record a log entry through GravaLogAlteracao, keyed empresa-tipo.
 * SelRegistroTipoComercializacao builds and runs a SelRegistro pick list over the same table.
 */
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System.Collections.Generic;

namespace MelveLin.Veiculo.Modulo
{
    public class VeiTipoComercializacaoModulo : BaseModulo
    {
        private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();
        /// <summary>
        /// Returns all types for the company as an array, sorted by the type code alias.
        /// </summary>
        public VeiTipoComercializacaoModel[] GetTipoComercializacao(int empresa)
        {
            var selectString = GetSelectString()
                         + " WHERE EMPRESA = :empresa"
                         + " ORDER BY tipoComercializacao";

            return base.DbContext.ObterLista<VeiTipoComercializacaoModel>(selectString, new { empresa }).ToArray();
        }

        /// <summary>
        /// Lists index options from FIN_INDICE_FINANCEIRO. There is no ORDER BY, so rows come back
        /// in whatever order the database returns them.
        /// </summary>
        public List<Indice> GetIndice(int empresa)
        {
            var selectString = @"SELECT INDICE AS indice, DES_INDICE AS desIndice" +
                               " FROM FIN_INDICE_FINANCEIRO" +
                               " WHERE EMPRESA = :empresa ";

            return DbContext.ObterLista<Indice>(selectString, new { empresa });
        }

        /// <summary>
        /// Unlike the other lookups, this one filters by both empresa and revenda.
        /// </summary>
        public List<PoliticaComercializacao> GetPoliticaComercializacao(int empresa, int revenda)
        {
            var selectString = @"SELECT POLITICA_COMERCIALIZACAO AS politicaComercializacao,
                                        DES_POLITICA_COMERCIALIZACAO AS desPoliticaComercializacao
                                        FROM FIN_POLITICA_COMERCIALIZACAO
                                        WHERE EMPRESA = :empresa
                                        AND REVENDA = :revenda ";

            return DbContext.ObterLista<PoliticaComercializacao>(selectString, new { empresa, revenda });
        }

        /// <summary>
        /// CONDICAO is aliased to condPagtoValVei, the same name the main select uses for
        /// COND_PAGTO_VAL_VEI.
        /// </summary>
        public List<CondicaoPagamentoValorVeiculo> GetCondicao(int empresa)
        {
            var selectString = @"SELECT CONDICAO AS condPagtoValVei, DES_CONDICAO AS desCondicao" +
                               " FROM FAT_CONDICAO_PAGAMENTO" +
                               " WHERE EMPRESA = :empresa" +
                               " ORDER BY CONDICAO";

            return DbContext.ObterLista<CondicaoPagamentoValorVeiculo>(selectString, new { empresa });
        }

        public void PostTipoComercializacao(VeiTipoComercializacaoModel tipoComercializacao)
        {
            var updateString = @"INSERT INTO VEI_TIPO_COMERCIALIZACAO (EMPRESA, TIPO_COMERCIALIZACAO, DES_COMERCIALIZACAO, DIAS_VENCIMENTO_VEICULO, TIPO_DIAS_VENCIMENTO, CODIGO_FABRICA, POLITICA_COMERCIALIZACAO, DIAS_CARENCIA, INDICE, TIPO_INDICE, COND_PAGTO_VAL_VEI, DIAS_COND_PAGTO_VAL_VEI, ORIGEM)
                                VALUES  ( :empresa, :tipoComercializacao, :desComercializacao, :diasVencimentoVeiculo, :tipoDiasVencimento, :codigoFabrica, :politicaComercializacao, :diasCarencia, :indice, :tipoIndice, :condPagtoValVei, :diasCondPagtoValVei, :origem )";


            base.DbContext.Execute(updateString, tipoComercializacao);

            // Logged under empresa-tipoComercializacao, with the new record passed as both the
            // before and the after state.
            _funcoesGerais.GravaLogAlteracao(tipoComercializacao.empresa, 1, "I", "VEI_TIPO_COMERCIALIZACAO", $"{tipoComercializacao.empresa}-{tipoComercializacao.tipoComercializacao}", tipoComercializacao, tipoComercializacao);
        }

        /// <summary>
        /// Returns true when a row exists for this company and code. Both values are passed as
        /// parameters.
        /// </summary>
        public bool VerificaBanco(int empresa, string tipoComercializacao)
        {
            var selectString = GetSelectString()
                                + " WHERE EMPRESA = :empresa AND TIPO_COMERCIALIZACAO = :tipoComercializacao ";

            VeiTipoComercializacaoModel model = base.DbContext.Obter<VeiTipoComercializacaoModel>(selectString, new { empresa, tipoComercializacao });

            return model != null;
        }

        /// <summary>
        /// Shared column list whose aliases match VeiTipoComercializacaoModel's property names. The
        /// string has no trailing space, so each appended clause begins with one.
        /// </summary>
        private static string GetSelectString()
        {
            return @"SELECT EMPRESA AS empresa,
                            TIPO_COMERCIALIZACAO AS tipoComercializacao,
                            DES_COMERCIALIZACAO AS desComercializacao,
                            DIAS_VENCIMENTO_VEICULO AS diasVencimentoVeiculo,
                            TIPO_DIAS_VENCIMENTO AS tipoDiasVencimento,
                            CODIGO_FABRICA AS codigoFabrica,
                            POLITICA_COMERCIALIZACAO AS politicaComercializacao,
                            DIAS_CARENCIA AS diasCarencia,
                            INDICE AS indice,
                            COND_PAGTO_VAL_VEI AS condPagtoValVei,
                            TIPO_INDICE AS tipoIndice,
                            DIAS_COND_PAGTO_VAL_VEI AS diasCondPagtoValVei,
                            ORIGEM as origem
                     FROM VEI_TIPO_COMERCIALIZACAO";
        }

        public void DeleteTipoComercializacao(int empresa, string tipoComercializacao)
        {
            var selectString = GetSelectString()
                + $" WHERE EMPRESA = {empresa} and TIPO_COMERCIALIZACAO = '{tipoComercializacao?.Replace("'", "''")}'";

            // Captured before the DELETE so that the log keeps the removed row, passed as both the
            // before and the after state.
            VeiTipoComercializacaoModel model = Conexao.GetInstance().Obter<VeiTipoComercializacaoModel>(selectString);
            
            var deleteString = @"DELETE FROM VEI_TIPO_COMERCIALIZACAO WHERE EMPRESA = :empresa AND TIPO_COMERCIALIZACAO = :tipoComercializacao ";

            base.DbContext.Execute(deleteString, new { empresa, tipoComercializacao });

            _funcoesGerais.GravaLogAlteracao(empresa, 1, "E", "VEI_TIPO_COMERCIALIZACAO", $"{empresa}-{tipoComercializacao}", model, model);
        }

        /// <summary>
        /// tipoComercializacaoUpdate is the code currently stored and model.tipoComercializacao is
        /// the new one. The SET can therefore rename the key, for example from A1 to B2, while the
        /// WHERE still finds the row by A1.
        /// </summary>
        public void PutTipoComercializacao(VeiTipoComercializacaoModel model, string tipoComercializacaoUpdate)
        {
            var selectString = GetSelectString()
                + $" WHERE EMPRESA = {model.empresa} and TIPO_COMERCIALIZACAO = '{tipoComercializacaoUpdate?.Replace("'", "''")}'";

            // The old row, read with the current code, is kept for the log.
            VeiTipoComercializacaoModel modelAntes = Conexao.GetInstance().Obter<VeiTipoComercializacaoModel>(selectString);

            // Every other field is bound by name from model. Only the old code is placed inline,
            // with its quotes doubled.
            var updateString = @"UPDATE VEI_TIPO_COMERCIALIZACAO 
                                 SET TIPO_COMERCIALIZACAO = :tipoComercializacao,
                                     DES_COMERCIALIZACAO = :desComercializacao,
                                     DIAS_VENCIMENTO_VEICULO = :diasVencimentoVeiculo,
                                     TIPO_DIAS_VENCIMENTO = :tipoDiasVencimento,
                                     CODIGO_FABRICA = :codigoFabrica,
                                     POLITICA_COMERCIALIZACAO = :politicaComercializacao,
                                     DIAS_CARENCIA = :diasCarencia,
                                     INDICE = :indice,
                                     TIPO_INDICE = :tipoIndice,
                                     COND_PAGTO_VAL_VEI = :condPagtoValVei,
                                     DIAS_COND_PAGTO_VAL_VEI = :diasCondPagtoValVei,
                                     ORIGEM = :origem
                                 WHERE EMPRESA = :empresa AND TIPO_COMERCIALIZACAO = '" + tipoComercializacaoUpdate?.Replace("'", "''") + "'";

            base.DbContext.Execute(updateString, model);

            // Logged under the old code, with the model as it was before the update and the model
            // as it is after.
            _funcoesGerais.GravaLogAlteracao(model.empresa, 1, "A", "VEI_TIPO_COMERCIALIZACAO", $"{model.empresa}-{tipoComercializacaoUpdate}", modelAntes, model);
        }

        /// <summary>
        /// Builds a code and description pick list for the company, allowing single or multiple
        /// selection, and runs it before returning.
        /// </summary>
        public SelRegistro SelRegistroTipoComercializacao(SelRegistroTipoComercializacaoRequest pFiltro, bool fMultiplaEscolha = false)
        {
            string commandText = $" select TIPO_COMERCIALIZACAO, DES_COMERCIALIZACAO from VEI_TIPO_COMERCIALIZACAO where EMPRESA = {pFiltro.Empresa} order by TIPO_COMERCIALIZACAO";

            // The two column headers pair with the two selected columns, code first.
            SelRegistro xSelReg = new SelRegistro
            {
                fChaveTipoString = true,
                fCampoChave = "Cód.",
                fCampoDescricao = "Descrição",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = commandText,
                Colunas = new[] { "Cód.", "Descrição" },
                fIndice = 0,
                fMultiplaEscolha = fMultiplaEscolha,
                fSelecionados = pFiltro.Selecionados
            };
            xSelReg.execute();
            return xSelReg;
        }
    }
}
