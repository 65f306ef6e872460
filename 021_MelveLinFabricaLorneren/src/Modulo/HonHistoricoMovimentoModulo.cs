/*
 * Reads and writes HON_HISTORICO_MOVIMENTO rows keyed by COD_HISTORICO, and supplies the fixed
 * code lists for their ACAO, PESQUISA and SITUACAO fields. The single-row methods take an optional
 * transaction and pass it straight to DbContext, so an existence check and the insert or update
 * that follows it can share one transaction. IsHistoricoConfigurado checks one record for filled
 * fields, and ValidaHistoricoMovimentos checks the whole table. LimparCodHistorico normalises a
 * code text by stripping its digits and spaces.
 */
using MelveLin.DTO.Models.Fabrica.Lorneren;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace MelveLin.Fabrica.Lorneren.Modulo
{
    public class HonHistoricoMovimentoModulo : BaseModulo
    {
        public HonHistoricoMovimentoModulo() : base() { }
        public HonHistoricoMovimentoModulo(IMelveLinDbContext _dbContext) : base(_dbContext) { }

        /// <summary>
        /// The record exists when the scalar query yields a non-null string; no matching row gives
        /// null and so false.
        /// </summary>
        public bool VerificaHistoricoMovimentoExiste(string codHistorico, IDbTransaction transaction = null)
        {
            var cmdText = @"SELECT COD_HISTORICO 
                                  FROM HON_HISTORICO_MOVIMENTO 
                                 WHERE COD_HISTORICO = :codHistorico";

            return DbContext.ObterScalar<string>(cmdText, new { codHistorico }, transaction) != null;
        }

        /// <summary>
        /// Writes all five columns, including the HISTORICO text, from the model's properties of
        /// the same names.
        /// </summary>
        public void InserirHistoricoMovimento(HonHistoricoMovimentoModel historico, IDbTransaction transaction = null)
        {
            var cmdText = @"INSERT INTO HON_HISTORICO_MOVIMENTO 
                                (COD_HISTORICO, ACAO, PESQUISA, SITUACAO, HISTORICO) VALUES 
                                (:CodHistorico, :Acao, :Pesquisa, :Situacao, :Historico)";

            DbContext.Execute(cmdText, historico, transaction);
        }

        /// <summary>
        /// Writes ACAO, PESQUISA and SITUACAO only, so the HISTORICO text stored at insert time is
        /// kept as it was.
        /// </summary>
        public void AlterarHistoricoMovimento(HonHistoricoMovimentoModel historico, IDbTransaction transaction = null)
        {
            var cmdText = @"UPDATE HON_HISTORICO_MOVIMENTO SET 
                                       ACAO = :Acao, 
                                       PESQUISA = :Pesquisa, 
                                       SITUACAO = :Situacao 
                                 WHERE COD_HISTORICO = :CodHistorico";

            DbContext.Execute(cmdText, historico, transaction);
        }

        /// <summary>
        /// Loads one record by its code, with column aliases that match the model's property names.
        /// </summary>
        public HonHistoricoMovimentoModel ObterHistoricoMovimento(string codHistorico, IDbTransaction transaction = null)
        {
            var cmdText = @"SELECT COD_HISTORICO CodHistorico,
                                       ACAO Acao, 
                                       PESQUISA Pesquisa, 
                                       SITUACAO Situacao,
                                       HISTORICO Historico
                                  FROM HON_HISTORICO_MOVIMENTO 
                                 WHERE COD_HISTORICO = :codHistorico";

            return DbContext.Obter<HonHistoricoMovimentoModel>(cmdText, new { codHistorico }, transaction);
        }

        /// <summary>
        /// Reads the whole table with no filter and no ORDER BY, so the row order is whatever the
        /// database returns.
        /// </summary>
        public List<HonHistoricoMovimentoModel> ListarHistoricoMovimento()
        {
            var cmdText = @"SELECT COD_HISTORICO CodHistorico,
                                       HISTORICO Historico,
                                       ACAO Acao, 
                                       PESQUISA Pesquisa, 
                                       SITUACAO Situacao 
                                  FROM HON_HISTORICO_MOVIMENTO";

            return DbContext.ObterLista<HonHistoricoMovimentoModel>(cmdText);
        }

        /// <summary>
        /// Removes every digit and then every space. For example, "PAG 123 NF" becomes "PAG  NF"
        /// and then "PAGNF". codHistorico must not be null, because Where enumerates it.
        /// </summary>
        public string LimparCodHistorico(string codHistorico)
        {
            string codHistoricoScape = new string(codHistorico.Where(c => !char.IsDigit(c)).ToArray());

            return codHistoricoScape.Replace(" ", string.Empty);
        }

        /// <summary>
        /// These are the fixed codes offered for ACAO, each with its display text. A new list is
        /// built on every call.
        /// </summary>
        public List<ManutencaoHistoricoParam> ListarAcao() => new List<ManutencaoHistoricoParam>
        {
            new ManutencaoHistoricoParam { Codigo = "CP", Descricao = "Baixar Contas Pagar" },
            new ManutencaoHistoricoParam { Codigo = "CR", Descricao = "Baixar Contas Receber" },
            new ManutencaoHistoricoParam { Codigo = "AD", Descricao = "Lançar Adiantamento" },
            new ManutencaoHistoricoParam { Codigo = "BC", Descricao = "Lançar Banco" },
        };

        /// <summary>
        /// These are the fixed codes offered for PESQUISA, built fresh on each call like
        /// ListarAcao.
        /// </summary>
        public List<ManutencaoHistoricoParam> ListarPesquisa() => new List<ManutencaoHistoricoParam>
        {
            new ManutencaoHistoricoParam { Codigo = "N", Descricao = "Nota Fiscal" },
            new ManutencaoHistoricoParam { Codigo = "R", Descricao = "RPS" },
            new ManutencaoHistoricoParam { Codigo = "H", Descricao = "Histórico" },
            new ManutencaoHistoricoParam { Codigo = "S", Descricao = "Sem Título" },
        };

        /// <summary>
        /// These are the two SITUACAO codes, built fresh on each call.
        /// </summary>
        public List<ManutencaoHistoricoParam> ListarSituacao() => new List<ManutencaoHistoricoParam>
        {
            new ManutencaoHistoricoParam { Codigo = "A", Descricao = "Ativa" },
            new ManutencaoHistoricoParam { Codigo = "I", Descricao = "Inativa" },
        };

        /// <summary>
        /// True only when Pesquisa, Acao and Situacao are all non-null and non-empty; CodHistorico
        /// and Historico are not checked.
        /// </summary>
        public bool IsHistoricoConfigurado(HonHistoricoMovimentoModel historicoMovimento)
        {
            return
                !string.IsNullOrEmpty(historicoMovimento.Pesquisa) &&
                !string.IsNullOrEmpty(historicoMovimento.Acao) &&
                !string.IsNullOrEmpty(historicoMovimento.Situacao);
        }

        /// <summary>
        /// Returns false as soon as any public property of any record is null, and true when none
        /// is, including for an empty list. A null list raises BeltaroException with HTTP code 412.
        /// Unlike IsHistoricoConfigurado, an empty string counts as filled here.
        /// </summary>
        public bool ValidaHistoricoMovimentos()
        {
            var listHistoricoMovimentos = ListarHistoricoMovimento();

            if(listHistoricoMovimentos != null)
            {
                foreach (var historicoMovimentos in listHistoricoMovimentos)
                {
                    // Reflection covers every public property of the model type, so the check is
                    // not limited to the five selected columns.
                    var properties = historicoMovimentos.GetType().GetProperties();

                    foreach (var property in properties)
                    {
                        if (property.GetValue(historicoMovimentos) == null)
                        {
                            return false;
                        }
                    }
                }

                return true;
            }

            throw new BeltaroException("Não exitem Histórico Movimentos cadastrados", httpCode: 412);
        }
    }
}
