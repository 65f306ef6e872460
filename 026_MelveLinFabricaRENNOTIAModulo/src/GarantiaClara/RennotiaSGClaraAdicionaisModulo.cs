/*
 * Manages the additional-cost lines of a warranty claim in RENNOTIA_SG_ADICIONAL_CLARA, each
 * identified by company, dealer, order number, NroSg and a sequence number, with company and
 * dealer taken from the module. ManutencaoAdicionalSGClara is the save entry point and routes each
 * line to insert or update, and the update falls back to an insert when the line is gone. Two
 * readers map the one-letter category code to a label, in Portuguese for display and in English
 * for the cost list. ExcluirAdicionais removes every line of a claim inside a caller's
 * transaction, while ExcluirAdicional removes a single line.
 */
using MelveLin.DTO.Models.Fabrica.RENNOTIA.GarantiasClara;
using MelveLin.DTO.Requests.Fabrica.RENNOTIA.Clara;
using MelveLin.Utils.CNPComponentes;
using System.Data.Common;
using MelveLin.ExceptionManager;

namespace MelveLin.Fabrica.RENNOTIA.Modulo.GarantiaClara
{
    public class RennotiaSGClaraAdicionaisModulo : RennotiaSGClaraBaseModulo
    {
        public RennotiaSGClaraAdicionaisModulo(int empresa, int revenda) : base(empresa, revenda) { }

        /// <summary>
        /// The GROUP BY uses the same key as the filter, so at most one row comes back. COALESCE
        /// turns a sum over only null values into 0.
        /// </summary>
        public decimal CalculaTotalSgCustosAdicionais(int nroOs, long nroSg)
        {
            try
            {
                var comandoSql = @"SELECT COALESCE(sum(MSA.VALOR), 0) TOTAL_ADICIONAL
                        FROM RENNOTIA_SG_ADICIONAL_CLARA MSA 
                        WHERE MSA.EMPRESA = :CodEmpresa AND MSA.REVENDA = :CodRevenda AND MSA.NRO_OS = :nroOs AND MSA.NRO_SG = :nroSg
                        GROUP BY MSA.EMPRESA, MSA.REVENDA, MSA.NRO_OS, MSA.NRO_SG";

                var registro = DbContext.ObterScalar<decimal>(comandoSql, new
                {
                    CodEmpresa,
                    CodRevenda,
                    nroOs,
                    nroSg
                });

                return registro;
            }
            catch (Exception ex)
            {
                throw new BeltaroException(ex, "Erro ao obter dados da consulta SG Clara", ex.Message);
            }
        }

        /// <summary>
        /// Loads the lines first and issues the delete only when at least one exists, so a claim
        /// with no lines runs no delete. The delete uses the caller's transaction so it commits or
        /// rolls back with the other removal steps.
        /// </summary>
        public void ExcluirAdicionais(int nroOs, long nroSg, DbTransaction transaction)
        {
            try
            {
                var adicionais = ObterListaAdicionais(nroOs, nroSg);

                if (adicionais.Count > 0)
                {
                    var adicionaisComandoSql = "DELETE FROM RENNOTIA_SG_ADICIONAL_CLARA WHERE EMPRESA = :CodEmpresa AND REVENDA = :CodRevenda AND NRO_OS = :nroOs AND NRO_SG = :nroSg";
                    DbContext.Execute(adicionaisComandoSql, new { CodEmpresa, CodRevenda, nroOs, nroSg }, transaction);
                }
            }
            catch (Exception ex)
            {
                throw new BeltaroException(ex, "Erro ao excluir adicionais do SG Clara", ex.Message);
            }
        }

        /// <summary>
        /// Lines come back in sequence order. A null category is read as 'D', and both 'D' and any
        /// unlisted code fall into the ELSE branch, so null and 'X' alike show as 'Diversos'.
        /// </summary>
        public List<SgClaraAdicionalModel> ObterListaAdicionais(int nroOs, long nroSg)
        {
            try
            {
                var comandoSql = @"SELECT	EMPRESA		AS Empresa,
		                        REVENDA		AS Revenda,
		                        NRO_OS		AS NroOs,
                                NRO_SG		AS NroSg,
		                        SEQUENCIA	AS Sequencia,
		                        DESCRICAO	AS Descricao,
		                        VALOR		AS Valor,
                                TIPO_CATEGORIA AS TipoCategoria,
                                CASE COALESCE(TIPO_CATEGORIA,'D')  
                                  WHEN 'V' THEN 'Viagem' 
                                  WHEN 'R' THEN 'Reboque' 
                                  WHEN 'C' THEN 'Custos de cobrança' 
                                  WHEN 'T' THEN 'Trabalho Estrangeiro' 
                                  ELSE 'Diversos'
                                END AS DescCategoria
                        FROM RENNOTIA_SG_ADICIONAL_CLARA
                        WHERE EMPRESA = :CodEmpresa AND REVENDA = :CodRevenda AND NRO_OS = :nroOs AND NRO_SG = :nroSg
                        ORDER BY SEQUENCIA";

                var listaAdicionais = DbContext.ObterLista<SgClaraAdicionalModel>(comandoSql, new { CodEmpresa, CodRevenda, nroOs, nroSg });

                return listaAdicionais;
            }
            catch (Exception ex)
            {
                throw new BeltaroException(ex, "Erro ao obter lista de Adicionais do SG Clara", ex.Message);
            }
        }

        /// <summary>
        /// Uses the same category codes as ObterListaAdicionais but with English labels, so a new
        /// code must be added to both CASE lists. VALOR is returned as CustoTotal, rows come back
        /// in no set order, and errors are not wrapped.
        /// </summary>
        public List<CustoAdicionalClaraModel> ObterCustosAdicionais(int nroOs, long nroSg)
        {
            var comandoSql = @"SELECT  MCA.DESCRICAO	AS Descricao,
		                        MCA.VALOR		AS CustoTotal,
                                CASE COALESCE(TIPO_CATEGORIA,'D')  
                                  WHEN 'V' THEN 'Travel' 
                                  WHEN 'R' THEN 'Towing' 
                                  WHEN 'C' THEN 'Charging Costs' 
                                  WHEN 'T' THEN 'Foreign Labor' 
                                  ELSE 'Miscellaneous'
                                END AS TipoCategoriaCusto
                        FROM RENNOTIA_SG_ADICIONAL_CLARA MCA
                        WHERE MCA.EMPRESA = :CodEmpresa AND MCA.REVENDA = :CodRevenda AND MCA.NRO_OS = :nroOs AND MCA.NRO_SG = :nroSg";

            return DbContext.ObterLista<CustoAdicionalClaraModel>(comandoSql, new { CodEmpresa, CodRevenda, nroOs, nroSg });
        }

        /// <summary>
        /// A Sequencia of 0 marks a new line, and any other value is treated as an edit of the line
        /// with that sequence.
        /// </summary>
        public SgClaraAdicionalModel ManutencaoAdicionalSGClara(SgClaraAdicionalModel model)
        {
            //Inclusão de um adicional
            if (model.Sequencia == 0)
            {
                return IncluirAdicional(model);
            }
            else //Editar adicional
            {
                return AtualizarAdicional(model);
            }
        }

        private SgClaraAdicionalModel IncluirAdicional(SgClaraAdicionalModel model)
        {
            try
            {
                // The base class supplies the sequence for this table and claim key before the
                // insert. It is then written back into the model so the caller receives the new
                // line's key: if ObterSequencia returns 3, the returned model has Sequencia 3.
                int sequencia = ObterSequencia("RENNOTIA_SG_ADICIONAL_CLARA", model.NroOs, model.NroSg);

                string comandoSql = @"INSERT INTO RENNOTIA_SG_ADICIONAL_CLARA
                                (EMPRESA,REVENDA,NRO_OS,NRO_SG,SEQUENCIA,DESCRICAO,VALOR,TIPO_CATEGORIA)
                            VALUES
                                (:CodEmpresa,:CodRevenda,:NroOs,:NroSg,:sequencia,:Descricao,:Valor,:TipoCategoria)";

                DbContext.Execute(comandoSql, new
                {
                    CodEmpresa,
                    CodRevenda,
                    model.NroOs,
                    model.NroSg,
                    sequencia,
                    model.Descricao,
                    model.Valor,
                    model.TipoCategoria
                });

                model.Sequencia = sequencia;

                return model;
            }
            catch (Exception ex)
            {
                throw new BeltaroException(ex, "Erro ao cadastrar o Adicional do SG Clara", ex.Message);
            }
        }

        private SgClaraAdicionalModel AtualizarAdicional(SgClaraAdicionalModel model)
        {
            try
            {
                var adicional = ObterAdicional(model.NroOs, model.NroSg, model.Sequencia);

                // A line that no longer exists is inserted instead with a fresh sequence, so the
                // returned Sequencia can differ from the one the caller sent.
                if (adicional == null)
                    return IncluirAdicional(model);

                string comandoSql = @"UPDATE RENNOTIA_SG_ADICIONAL_CLARA
                               SET DESCRICAO = :Descricao
                                  ,VALOR = :Valor
                                  ,TIPO_CATEGORIA = :TipoCategoria
                             WHERE EMPRESA = :CodEmpresa AND REVENDA = :CodRevenda AND NRO_OS = :nroOs AND NRO_SG = :nroSg AND SEQUENCIA = :Sequencia";

                DbContext.Execute(comandoSql, new
                {
                    model.Descricao,
                    model.Valor,
                    CodEmpresa,
                    CodRevenda,
                    model.NroOs,
                    model.NroSg,
                    model.Sequencia,
                    model.TipoCategoria
                });

                return model;
            }
            catch (Exception ex)
            {
                throw new BeltaroException(ex, "Erro ao Atualizar o Adicional do SG Clara", ex.Message);
            }
        }

        /// <summary>
        /// Reads one line by its full key; AtualizarAdicional treats a null result as a missing
        /// line.
        /// </summary>
        private SgClaraAdicionalModel ObterAdicional(int nroOs, long nroSg, int sequencia)
        {
            var comandoSql = @"SELECT  MCA.EMPRESA     AS Empresa,
                                MCA.REVENDA     AS Revenda,
                                MCA.NRO_OS      AS NroOs,
                                MCA.NRO_SG      AS NroSg,
                                MCA.SEQUENCIA   AS Sequencia,
                                MCA.DESCRICAO	AS Descricao,
		                        MCA.VALOR		AS Valor,
                                MCA.TIPO_CATEGORIA   AS TipoCategoria
                        FROM RENNOTIA_SG_ADICIONAL_CLARA MCA
                        WHERE MCA.EMPRESA = :CodEmpresa 
                            AND MCA.REVENDA = :CodRevenda 
                            AND MCA.NRO_OS = :nroOs 
                            AND MCA.NRO_SG = :nroSg
                            AND MCA.SEQUENCIA = :sequencia";

            return DbContext.Obter<SgClaraAdicionalModel>(comandoSql, new
            {
                CodEmpresa,
                CodRevenda,
                nroOs,
                nroSg,
                sequencia
            });
        }

        /// <summary>
        /// Deletes one line by its full key and returns the success message whatever number of rows
        /// was removed, including zero. Here nroSg is an int, while the other methods take a long.
        /// </summary>
        public string ExcluirAdicional(int nroOs, int nroSg, int sequencia)
        {
            try
            {
                string comandoSql = @"DELETE RENNOTIA_SG_ADICIONAL_CLARA 
                            WHERE EMPRESA = :CodEmpresa 
                                AND REVENDA = :CodRevenda 
                                AND NRO_OS = :NroOs 
                                AND NRO_SG = :NroSg
                                AND SEQUENCIA = :Sequencia ";

                DbContext.Execute(comandoSql, new
                {
                    CodEmpresa,
                    CodRevenda,
                    nroOs,
                    nroSg,
                    sequencia
                });

                return "Adicional excluído com sucesso.";
            }
            catch (Exception ex)
            {
                throw new BeltaroException(ex, "Erro ao Excluir o Adicional do SG Clara", ex.Message);
            }
        }
    }
}
