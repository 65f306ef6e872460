/*
 * Reads and writes VEI_TAXA_PRAZO rows, each identified by company, code, return table and term.
 * Every successful insert, update or delete is recorded through FuncoesGerais.GravaLogAlteracao.
 * GetSelectString supplies the shared column list for the list query and for the single-row reads
 * that update and delete perform before changing data, which lets the log receive the previous
 * row. Log entries use the key text "Empresa-Codigo-TabelaRetorno-Prazo" with the operation
 * letters "I", "A" and "E". Nothing is logged when Execute reports no affected row.
 */
using MelveLin.DTO.Models.Veiculos;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Veiculos.Modulos
{
    public class VeiTaxaPrazoModulo : BaseModulo
    {
        public VeiTaxaPrazoModulo() : this(null)
        {

        }

        /// <summary>
        /// One FuncoesGerais is created with each module instance by this field initializer, and it
        /// is used only for change logging.
        /// </summary>
        FuncoesGerais _funcoesGerais = new FuncoesGerais();

        public VeiTaxaPrazoModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        #region Consultas

        /// <summary>
        /// Each column is aliased to the model property name so the mapper can fill
        /// VeiTaxaPrazoModel. The trailing space lets callers append a WHERE clause directly. The
        /// method is static and returns the same text on every call.
        /// </summary>
        public static string GetSelectString()
        {
            var query = @"SELECT 
						EMPRESA Empresa,
						CODIGO Codigo,
						TABELA_RETORNO TabelaRetorno,
						PRAZO Prazo,
						FATOR_PRESTACOES FatorPrestacoes,
						TAXA_PRESTACOES TaxaPrestacoes,
						PADRAO Padrao
					FROM VEI_TAXA_PRAZO ";
            return query;
        }

        public List<VeiTaxaPrazoModel> ObterListaVeiTaxaPrazo(int empresa, int codigo, string tabelaRetorno, IDbTransaction transaction = null)
        {
            // Filters on three of the four key columns, so it returns every term of one return
            // table of a code.
            var query = GetSelectString() + @" WHERE EMPRESA = :empresa AND CODIGO = :codigo AND TABELA_RETORNO = :tabelaRetorno ";
            var result = DbContext.ObterLista<VeiTaxaPrazoModel>(query, new { empresa, codigo, tabelaRetorno }, transaction);
            return result;
        }

        #endregion Consultas

        #region CRUD

        public string CriaRegistroVeiTaxaPrazo(VeiTaxaPrazoModel registro, IDbTransaction transaction = null)
        {
            var query = @"INSERT INTO VEI_TAXA_PRAZO (
					EMPRESA,
					CODIGO,
					TABELA_RETORNO,
					PRAZO,
					FATOR_PRESTACOES,
					TAXA_PRESTACOES,
					PADRAO)
					VALUES (
					:Empresa,
					:Codigo,
					:TabelaRetorno,
					:Prazo,
					:FatorPrestacoes,
					:TaxaPrestacoes,
					:Padrao)";

            var result = DbContext.Execute(query, registro, transaction);
            if (result > 0)
            {
                // On insert, the new record is passed as both the previous and the current state.
                // For Empresa 1, Codigo 3, TabelaRetorno "T1" and Prazo 24, the key text is
                // "1-3-T1-24".
                _funcoesGerais.GravaLogAlteracao(registro.Empresa, 1, "I", "VEI_TAXA_PRAZO", $"{registro.Empresa}-{registro.Codigo}-{registro.TabelaRetorno}-{registro.Prazo}", registro, registro);
                return "Registro gravado com sucesso";
            }
            else
            {
                return "Nenhum registro foi gravado";
            }
        }

        public string AlteraRegistroVeiTaxaPrazo(VeiTaxaPrazoModel registro, VeiTaxaPrazoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // The current row is read by the identifier rather than by the new values, because the
            // update may change key columns. The row read here becomes the "before" state in the
            // log.
            VeiTaxaPrazoModel antigo = DbContext.Obter<VeiTaxaPrazoModel>(GetSelectString() + @" WHERE EMPRESA = :Empresa 
                                                                                          AND CODIGO = :Codigo 
                                                                                          AND TABELA_RETORNO = :TabelaRetorno 
                                                                                          AND PRAZO = :Prazo",
                                                                                     new { identificadorRegistro.Empresa, identificadorRegistro.Codigo, identificadorRegistro.TabelaRetorno, identificadorRegistro.Prazo });

            // All key columns are in the SET list, so a row can be given a new key. The WHERE
            // clause finds the row by its old key through the Original* parameters.
            var query = @"UPDATE VEI_TAXA_PRAZO SET 
						EMPRESA = :Empresa,
						CODIGO = :Codigo,
						TABELA_RETORNO = :TabelaRetorno,
						PRAZO = :Prazo,
						FATOR_PRESTACOES = :FatorPrestacoes,
						TAXA_PRESTACOES = :TaxaPrestacoes,
						PADRAO = :Padrao
					WHERE
						EMPRESA = :OriginalEmpresa
					AND CODIGO = :OriginalCodigo
					AND TABELA_RETORNO = :OriginalTabelaRetorno
					AND PRAZO = :OriginalPrazo";

            try
            {
                // VeiTaxaPrazoUpdateModel is built from both the new record and the identifier, so
                // one parameter object supplies the SET values and the Original* values.
                var result = DbContext.Execute(query, new VeiTaxaPrazoUpdateModel(registro, identificadorRegistro), transaction);
                if (result > 0)
                {
                    // The log key is built from the new values, so after a key change it names the
                    // row's new key.
                    _funcoesGerais.GravaLogAlteracao(registro.Empresa, 1, "A", "VEI_TAXA_PRAZO", $"{registro.Empresa}-{registro.Codigo}-{registro.TabelaRetorno}-{registro.Prazo}", antigo, registro);
                    return "Registro atualizado com sucesso";
                }
                else
                {
                    return "Nenhum registro foi atualizado";
                }
            }
            catch (System.Exception ex)
            {
                // Any database failure, such as a constraint violation, is rethrown as
                // BeltaroException. The original exception text is appended to the message, and an
                // empty string is passed as the second argument.
                var exception = new MelveLin.ExceptionManager.BeltaroException($@"Erro ao atualizar registro na tabela 'VEI_TAXA_PRAZO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "");
                throw exception;
            }
        }

        public string ExcluiRegistroVeiTaxaPrazo(int Empresa, int Codigo, string TabelaRetorno, int Prazo, IDbTransaction transaction = null)
        {
            // The row is read before deletion, while it still exists. It is then logged as both
            // the before and the after state.
            VeiTaxaPrazoModel antigo = DbContext.Obter<VeiTaxaPrazoModel>(GetSelectString() + @" WHERE EMPRESA = :Empresa 
                                                                                          AND CODIGO = :Codigo 
                                                                                          AND TABELA_RETORNO = :TabelaRetorno 
                                                                                          AND PRAZO = :Prazo",
                                                                                     new { Empresa, Codigo, TabelaRetorno, Prazo });

            var query = @"DELETE FROM VEI_TAXA_PRAZO WHERE EMPRESA = :Empresa
					AND CODIGO = :Codigo
					AND TABELA_RETORNO = :TabelaRetorno
					AND PRAZO = :Prazo";

            try
            {
                // Only the four key properties are set. The other fields keep their defaults, and
                // the DELETE does not reference them.
                var result = DbContext.Execute(query, new VeiTaxaPrazoModel { Empresa = Empresa, Codigo = Codigo, TabelaRetorno = TabelaRetorno, Prazo = Prazo }, transaction);
                if (result > 0)
                {
                    _funcoesGerais.GravaLogAlteracao(Empresa, 1, "E", "VEI_TAXA_PRAZO", $"{Empresa}-{Codigo}-{TabelaRetorno}-{Prazo}", antigo, antigo);
                    return result.ToString() + " registro(s) excluído(s) com sucesso";
                }
                else
                {
                    return "Nenhum registro foi excluído.";
                }
            }
            catch (System.Exception ex)
            {
                var exception = new MelveLin.ExceptionManager.BeltaroException("Erro ao excluir registro na tabela 'VEI_TAXA_PRAZO'." + ex.ToString());
                throw exception;
            }
        }

        #endregion CRUD
    }
}
