/*
 * Reads and writes financial account rows in the VEI_CONTA_FI table, keyed by company (EMPRESA)
 * and account (CONTA). Reads come back as a list or as a SelRegistro selection grid. Put, Post and
 * Delete run their SQL and then pass the record through GravaLogAlteracao on the shared
 * _funcoesGerais instance. Put and Delete first read the current row, so the log gets the values
 * as they were before the change. The SELECT column list with its property-matching aliases is
 * written once in GetSelectString and reused by the other queries.
 */
using System.Collections.Generic;
using System.Linq;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Requests.Veiculo;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Veiculo.Modulo
{
    /// <summary>
    /// Empresa and Selecionados act as a filter: an instance of this class is passed as pFiltro to
    /// SelVeiContasReceitasDespesaFI, which reads both.
    /// </summary>
    public class VeiContasReceitasDespesaFIModulo : BaseModulo
    {
        public VeiContasReceitasDespesaFIModulo() { }

        /// <summary>
        /// One helper per module instance, used by Put, Post and Delete to record their changes.
        /// </summary>
        private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();

        /// <summary>
        /// Passed unchanged into fSelecionados, so the grid can show which rows are already chosen.
        /// </summary>
        public string Selecionados { get; set; }
        public int Empresa { get; set; }

        /// <summary>
        /// Builds a grid of the company's accounts ordered by CONTA. The key column is "Conta" and
        /// is numeric, since fChaveTipoString is false. The grid also carries "Descrição" and
        /// "Tipo".
        /// </summary>
        public SelRegistro SelVeiContasReceitasDespesaFI(VeiContasReceitasDespesaFIModulo pFiltro, bool multiplaEscolha = false)
        {
            string strsql = $@"SELECT
                                CONTA AS Conta,
                                DES_CONTA AS Descrição,
                                TIPO_RETORNO AS Tipo
                            FROM VEI_CONTA_FI
                            WHERE EMPRESA = {pFiltro.Empresa} ORDER BY CONTA";

            var registro = new SelRegistro()
            {
                fChaveTipoString = false,
                fCampoChave = "Conta",
                fCampoDescricao = "Descrição",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = strsql,
                Colunas = new string[] { "Conta", "Descrição", "Tipo" },
                fIndice = 0,
                fSelecionados = pFiltro.Selecionados,
                fMultiplaEscolha = multiplaEscolha,
            };
            // Runs the query with the settings assigned above; the caller gets the populated grid
            // back.
            registro.execute();

            return registro;
        }

        /// <summary>
        /// Returns every account of one company, ordered by account number; the integer company
        /// code is written directly into the SQL text.
        /// </summary>
        public List<VeiContasReceitasDespesaFI> Get(int empresa)
        {
            string strsql = $@"SELECT EMPRESA AS empresa,
                                        CONTA AS conta,
                                        DES_CONTA AS desConta,
                                        VAL_CONTA_FI AS valContaFi,
                                        TIPO_RETORNO AS tipoRetorno,
                                        TIPO_LCTO AS tipoLcto
                                        FROM VEI_CONTA_FI WHERE EMPRESA = {empresa} ORDER BY CONTA";
            return Conexao.GetInstance().ObterLista<VeiContasReceitasDespesaFI>(strsql, false);
        }

        /// <summary>
        /// The request has two account fields: conta is the current key, and contaUpdate is the
        /// value written, so an account can be renumbered.
        /// </summary>
        public void Put(VeiContasDespesasFIRequest model)
        {
            var selectSql = GetSelectString() + " WHERE EMPRESA = :empresa and CONTA = :conta";
            // The old row is read before the UPDATE because, once CONTA changes, the old key would
            // no longer find it. FirstOrDefault yields null when no row matches, and that null is
            // what gets logged as the previous record.
            var logRegistroAnterior = DbContext.ObterLista<VeiContasReceitasDespesaFI>(selectSql, new { model.empresa, model.conta }).FirstOrDefault();

            string strsql = $@"UPDATE VEI_CONTA_FI SET
                                    CONTA = :contaUpdate,
                                    DES_CONTA = :desConta,
                                    VAL_CONTA_FI = :valContaFI,
                                    TIPO_RETORNO = :tipoRetorno,
                                    TIPO_LCTO = :tipoLcto
                                    WHERE EMPRESA = :empresa
                                    AND CONTA = :conta";

            // Named parameters such as :contaUpdate and :conta are bound from the request's
            // properties of the same names.
            Conexao.GetInstance().Execute(strsql, model);
            // The after-image takes conta from contaUpdate, so the log shows the new account
            // number.
            var log = new VeiContasReceitasDespesaFI
            {
                empresa = model.empresa,
                conta = model.contaUpdate,
                desConta = model.desConta,
                valContaFI = model.valContaFI,
                tipoRetorno = model.tipoRetorno,
                tipoLcto = model.tipoLcto
            };

            // The log key uses the old account. For example, company 1 renumbering account 10 to
            // 12 is logged under "1-10".
            this._funcoesGerais.GravaLogAlteracao(model.empresa, 1, "A", "VEI_CONTA_FI", $@"{model.empresa}-{model.conta}",
            logRegistroAnterior, log);
        }

        /// <summary>
        /// Inserts one row from the model's properties and logs the same model as both the before
        /// and after record.
        /// </summary>
        public void Post(VeiContasReceitasDespesaFI model)
        {
            string strsql = @"INSERT INTO VEI_CONTA_FI ( EMPRESA, CONTA, DES_CONTA, VAL_CONTA_FI, TIPO_RETORNO, TIPO_LCTO )
                                    VALUES ( :empresa, :conta, :desConta, :valContaFI, :tipoRetorno, :tipoLcto )";

            Conexao.GetInstance().Execute(strsql, model);
            this._funcoesGerais.GravaLogAlteracao(model.empresa, 1, "I", "VEI_CONTA_FI", $@"{model.empresa}-{model.conta}", model, model);
        }

        /// <summary>
        /// Returns true when Obter finds a row for the company/account pair.
        /// </summary>
        public bool VerificaBanco(int empresa, int conta)
        {
            var selectSql = GetSelectString() + $" WHERE EMPRESA = {empresa} AND CONTA = {conta}";
            return Conexao.GetInstance().Obter<VeiContasReceitasDespesaFI>(selectSql, false) != null;
        }

        /// <summary>
        /// Shared column list whose aliases match the VeiContasReceitasDespesaFI properties;
        /// callers append their own WHERE.
        /// </summary>
        private static string GetSelectString()
        {
            return @"SELECT EMPRESA AS empresa,
                                        CONTA as conta,
                                        DES_CONTA AS desConta,
                                        VAL_CONTA_FI as valContaFI,
                                        TIPO_RETORNO as tipoRetorno,
                                        TIPO_LCTO as tipoLcto
                                        FROM VEI_CONTA_FI";
        }
        /// <summary>
        /// Reads the row before deleting it, so the log receives the removed values; the same
        /// object is passed as both log arguments.
        /// </summary>
        public void Delete(int empresa, int conta)
        {
            var selectSql = GetSelectString() + $" WHERE EMPRESA = {empresa} and CONTA = '{conta}'";
            var logRegistroAnterior = Conexao.GetInstance().Obter<VeiContasReceitasDespesaFI>(selectSql, false);
            string strsql = $@"DELETE FROM VEI_CONTA_FI
                                    WHERE EMPRESA = {empresa}
                                    AND CONTA = {conta}";
            Conexao.GetInstance().ManipulasiData(strsql);
            this._funcoesGerais.GravaLogAlteracao(empresa, 1, "E", "VEI_CONTA_FI", $@"{empresa}-{conta}", logRegistroAnterior, logRegistroAnterior);
        }
        /// <summary>
        /// Same columns as GetSelectString, filtered by a bound company parameter and ordered by
        /// description instead of account number.
        /// </summary>
        public List<VeiContasReceitasDespesaFI> RetornaListaContaFI(int Empresa)
        {
            string strsql = GetSelectString() + @" WHERE EMPRESA = :Empresa ORDER BY DES_CONTA";
            return DbContext.ObterLista<VeiContasReceitasDespesaFI>(strsql, new { Empresa });
        }
    }
}
