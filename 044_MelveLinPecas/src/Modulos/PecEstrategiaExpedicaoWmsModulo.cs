/*
 * Reads, lists, inserts, updates and deletes the shipping strategy rows of one company and branch,
 * and the list and single-row reads share one SELECT builder. Insert and update both pass the
 * model through ValidaEstrategia first. It rejects a missing description and sets any empty flag
 * to "N", so the write statements never get a null flag. Single-row read, update and delete all
 * turn a missing row (a null result or zero affected rows) into the same invalid-request
 * exception. The selection builder only configures a component and runs no query.
 */
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// Data access for the WMS shipping strategies in PEC_ESTRATEGIA_EXPEDICAO_WMS, keyed by
    /// company, branch and strategy number.
    /// </summary>
    public class PecEstrategiaExpedicaoWmsModulo : BaseModulo
    {
        /// <summary>
        /// Builds the strategy select; the optional fragment is spliced in as raw SQL, so only
        /// fixed text (with parameter names) may be passed.
        /// </summary>
        private static string SqlEstrategia(string sqlFiltro = "")
        {
            // The filter goes right after the branch condition and before ORDER BY, so it must
            // start with AND. With an empty filter the query returns every strategy of the branch,
            // ordered by number.
            return $@"SELECT EMPRESA Empresa,
                             REVENDA Revenda,
                             ESTRATEGIA Estrategia,
                             DES_ESTRATEGIA DescEstrategia,
                             PRIORIDADE Prioridade,
                             PADRAO_OFICINA PadraoOficina,
                             INATIVO Inativo
                        FROM PEC_ESTRATEGIA_EXPEDICAO_WMS
                       WHERE EMPRESA = :Empresa
                         AND REVENDA = :Revenda{sqlFiltro}
                       ORDER BY ESTRATEGIA";
        }

        public List<PecEstrategiaExpedicaoWmsModel> SelecionaListaEstrategias(int empresa, int revenda)
        {
            // Inactive strategies are included, because the query has no condition on INATIVO.
            return DbContext.ObterLista<PecEstrategiaExpedicaoWmsModel>(SqlEstrategia(), new { Empresa = empresa, Revenda = revenda });
        }

        /// <summary>
        /// Selection of the branch's strategies, keyed on the strategy number, single choice. The
        /// caller runs it (execute()).
        /// </summary>
        public MelveLin.Utils.CNPComponentes.SelRegistro SelRegistroEstrategia(SelRegistroWms pFiltro)
        {
            // The key is numeric (fChaveTipoString false) and comes from the Estrategia column,
            // with Descricao as the text column. The two headers follow the SELECT column order.
            // Empresa and Revenda come from the filter, and the filter's Selecionados are passed
            // through unchanged.
            return new MelveLin.Utils.CNPComponentes.SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Estrategia",
                fCampoDescricao = "Descricao",
                fSeparadorCampo = ";",
                fSeparadorRegistro = ",",
                fCommandText = @"SELECT ESTRATEGIA Estrategia,
                                        DES_ESTRATEGIA Descricao
                                   FROM PEC_ESTRATEGIA_EXPEDICAO_WMS
                                  WHERE EMPRESA = :Empresa
                                    AND REVENDA = :Revenda
                                  ORDER BY ESTRATEGIA",
                Parameters = new { pFiltro.Empresa, pFiltro.Revenda },
                Colunas = new string[] { "Estratégia", "Descrição" },
                fIndice = 0,
                fMultiplaEscolha = false,
                fSelecionados = pFiltro.Selecionados
            };
        }

        public PecEstrategiaExpedicaoWmsModel SelecionaEstrategia(int empresa, int revenda, int estrategia)
        {
            // This reuses the shared SELECT with one more AND on the strategy number, so company,
            // branch and number pick out a single row.
            var retorno = DbContext.Obter<PecEstrategiaExpedicaoWmsModel>(SqlEstrategia(" AND ESTRATEGIA = :Estrategia"),
                new { Empresa = empresa, Revenda = revenda, Estrategia = estrategia });
            // A missing row is reported as an invalid request, so callers never get null from this
            // method.
            if (retorno == null)
            {
                throw new BeltaroParametrosRequestInvalidos("Nenhum registro foi encontrado para as opções informadas.");
            }
            return retorno;
        }

        public int InsertEstrategia(PecEstrategiaExpedicaoWmsModel model)
        {
            // Validation runs first, so a blank description throws before a number is taken, and
            // the defaulted flags are the ones inserted.
            ValidaEstrategia(model);
            // Zero means no number was chosen. The new number is the branch's current maximum plus
            // one, or 1 when the branch has no rows, because COALESCE turns the empty MAX into 0.
            // Example: numbers 1, 2 and 5 exist, so the new row gets 6.
            if (model.Estrategia == 0)
            {
                model.Estrategia = DbContext.ObterScalar<int>(@"SELECT COALESCE(MAX(ESTRATEGIA), 0) + 1
                                                                  FROM PEC_ESTRATEGIA_EXPEDICAO_WMS
                                                                 WHERE EMPRESA = :Empresa AND REVENDA = :Revenda",
                    new { model.Empresa, model.Revenda });
            }

            // Parameters bind by name from the model's properties, so the Estrategia written is
            // the one assigned just above when it was zero.
            const string sql = @"INSERT INTO PEC_ESTRATEGIA_EXPEDICAO_WMS
                                        (EMPRESA, REVENDA, ESTRATEGIA, DES_ESTRATEGIA, PRIORIDADE, PADRAO_OFICINA, INATIVO)
                                 VALUES (:Empresa, :Revenda, :Estrategia, :DescEstrategia, :Prioridade, :PadraoOficina, :Inativo)";
            return DbContext.Execute(sql, model);
        }

        public int UpdateEstrategia(PecEstrategiaExpedicaoWmsModel model)
        {
            ValidaEstrategia(model);
            // Only the description, priority and the two flags change. The three key columns
            // select the row and are never rewritten.
            const string sql = @"UPDATE PEC_ESTRATEGIA_EXPEDICAO_WMS
                                    SET DES_ESTRATEGIA = :DescEstrategia,
                                        PRIORIDADE = :Prioridade,
                                        PADRAO_OFICINA = :PadraoOficina,
                                        INATIVO = :Inativo
                                  WHERE EMPRESA = :Empresa
                                    AND REVENDA = :Revenda
                                    AND ESTRATEGIA = :Estrategia";
            var linhas = DbContext.Execute(sql, model);
            // Zero affected rows means no row has that key, and it is reported the same way as a
            // failed read.
            if (linhas == 0)
            {
                throw new BeltaroParametrosRequestInvalidos("Nenhum registro foi encontrado para as opções informadas.");
            }
            return linhas;
        }

        public int DeleteEstrategia(int empresa, int revenda, int estrategia)
        {
            const string sql = @"DELETE FROM PEC_ESTRATEGIA_EXPEDICAO_WMS
                                  WHERE EMPRESA = :Empresa
                                    AND REVENDA = :Revenda
                                    AND ESTRATEGIA = :Estrategia";
            // A delete that matches nothing throws rather than returning 0.
            var linhas = DbContext.Execute(sql, new { Empresa = empresa, Revenda = revenda, Estrategia = estrategia });
            if (linhas == 0)
            {
                throw new BeltaroParametrosRequestInvalidos("Nenhum registro foi encontrado para as opções informadas.");
            }
            return linhas;
        }

        /// <summary>
        /// The description is required; the S/N flags default to "N" when not sent.
        /// </summary>
        public static void ValidaEstrategia(PecEstrategiaExpedicaoWmsModel model)
        {
            // A null model fails with the same message as a blank description.
            if (model == null || string.IsNullOrWhiteSpace(model.DescEstrategia))
            {
                throw new BeltaroParametrosRequestInvalidos(string.Format("O campo {0} deve ser preenchido.", "Descrição"));
            }
            // Only null or empty values are replaced; whitespace or any other text is kept as
            // sent. The caller's model is changed in place, so it holds the defaults after the
            // call.
            model.PadraoOficina = string.IsNullOrEmpty(model.PadraoOficina) ? "N" : model.PadraoOficina;
            model.Inativo = string.IsNullOrEmpty(model.Inativo) ? "N" : model.Inativo;
        }
    }
}
