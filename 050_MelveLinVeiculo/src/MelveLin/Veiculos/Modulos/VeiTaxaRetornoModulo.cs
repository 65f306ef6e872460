/*
 * Reads and writes VEI_TAXA_RETORNO rows keyed by company, code and return table. Each successful
 * insert, update or delete is logged through FuncoesGerais.GravaLogAlteracao with the key text
 * "Empresa-Codigo-TabelaRetorno". GetSelectString provides the column list used by the list query
 * and by the single-row reads that update and delete perform first, so the log holds the previous
 * row. Update and delete failures are rethrown as BeltaroException with the original exception
 * text as a separate argument, a captured stack trace and the number 500. Insert has no catch, so
 * its exceptions propagate as Execute throws them.
 */
using MelveLin.DTO.Models.Veiculos;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Veiculos.Modulos
{
    public class VeiTaxaRetornoModulo : BaseModulo
    {
        public VeiTaxaRetornoModulo() : this(null)
        {

        }

        /// <summary>
        /// One FuncoesGerais is created per module instance by this field initializer, and it is
        /// used only for change logging.
        /// </summary>
        FuncoesGerais _funcoesGerais = new FuncoesGerais();

        public VeiTaxaRetornoModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        #region Consultas

        /// <summary>
        /// Columns are aliased to VeiTaxaRetornoModel property names so the mapper fills the model.
        /// The trailing space allows a WHERE clause to be appended directly.
        /// </summary>
        public static string GetSelectString()
        {
            var query = @"SELECT 
						EMPRESA Empresa,
						CODIGO Codigo,
						TABELA_RETORNO TabelaRetorno,
						TAXA_RETORNO TaxaRetorno,
						INATIVO_CONSULTAS InativoConsultas
					FROM VEI_TAXA_RETORNO ";
            return query;
        }

        public List<VeiTaxaRetornoModel> ObterListaVeiTaxaRetorno(int empresa, int codigo, IDbTransaction transaction = null)
        {
            // Filters on two of the three key columns, so it returns all return tables of one code
            // of a company.
            var query = GetSelectString() + @" WHERE EMPRESA = :empresa AND CODIGO = :codigo ";
            var result = DbContext.ObterLista<VeiTaxaRetornoModel>(query, new { empresa, codigo }, transaction);
            return result;
        }

        #endregion Consultas

        #region CRUD

        public string CriaRegistroVeiTaxaRetorno(VeiTaxaRetornoModel registro, IDbTransaction transaction = null)
        {
            var query = @"INSERT INTO VEI_TAXA_RETORNO (
					EMPRESA,
					CODIGO,
					TABELA_RETORNO,
					TAXA_RETORNO,
					INATIVO_CONSULTAS)
					VALUES (
					:Empresa,
					:Codigo,
					:TabelaRetorno,
					:TaxaRetorno,
					:InativoConsultas)";

            var result = DbContext.Execute(query, registro, transaction);
            if (result > 0)
            {
                // On success, the new record stands for both states. For Empresa 1, Codigo 3 and
                // TabelaRetorno "T1", the key text is "1-3-T1".
                _funcoesGerais.GravaLogAlteracao(registro.Empresa, 1, "I", "VEI_TAXA_RETORNO", $"{registro.Empresa}-{registro.Codigo}-{registro.TabelaRetorno}", registro, registro);
                return "Registro gravado com sucesso";
            }
            else
            {
                return "Nenhum registro foi gravado";
            }
        }

        public string AlteraRegistroVeiTaxaRetorno(VeiTaxaRetornoModel registro, VeiTaxaRetornoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // The row is read by the identifier before the update, since the update may change key
            // columns. This row is logged as the "before" state.
            VeiTaxaRetornoModel antigo = DbContext.Obter<VeiTaxaRetornoModel>(GetSelectString() + @" WHERE EMPRESA = :Empresa 
                                                                                          AND CODIGO = :Codigo 
                                                                                          AND TABELA_RETORNO = :TabelaRetorno",
                                                                                     new { identificadorRegistro.Empresa, identificadorRegistro.Codigo, identificadorRegistro.TabelaRetorno });

            // Key columns appear in SET, so the row may receive a new key. The Original*
            // parameters in the WHERE clause locate it by its old key.
            var query = @"UPDATE VEI_TAXA_RETORNO SET 
						EMPRESA = :Empresa,
						CODIGO = :Codigo,
						TABELA_RETORNO = :TabelaRetorno,
						TAXA_RETORNO = :TaxaRetorno,
						INATIVO_CONSULTAS = :InativoConsultas
					WHERE
						EMPRESA = :OriginalEmpresa
					AND CODIGO = :OriginalCodigo
					AND TABELA_RETORNO = :OriginalTabelaRetorno";

            try
            {
                // The update model combines the new record and the identifier, so a single object
                // supplies both the SET and the Original* parameters.
                var result = DbContext.Execute(query, new VeiTaxaRetornoUpdateModel(registro, identificadorRegistro), transaction);
                if (result > 0)
                {
                    _funcoesGerais.GravaLogAlteracao(registro.Empresa, 1, "A", "VEI_TAXA_RETORNO", $"{registro.Empresa}-{registro.Codigo}-{registro.TabelaRetorno}", antigo, registro);
                    return "Registro atualizado com sucesso";
                }
                else
                {
                    return "Nenhum registro foi atualizado";
                }
            }
            catch (System.Exception ex)
            {
                // new StackTrace(true) captures the stack at this catch, including source file
                // information where symbols allow. Both the stack and the original exception text
                // travel as separate arguments rather than being appended to the message.
                var exception = new MelveLin.ExceptionManager.BeltaroException($@"Erro ao atualizar registro na tabela 'VEI_TAXA_RETORNO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada.", ex.ToString(), new System.Diagnostics.StackTrace(true), 500);
                throw exception;
            }
        }

        public string ExcluiRegistroVeiTaxaRetorno(int Empresa, int Codigo, string TabelaRetorno, IDbTransaction transaction = null)
        {
            // The row is read before the delete while it still exists. It is later logged as both
            // the before and the after state.
            VeiTaxaRetornoModel antigo = DbContext.Obter<VeiTaxaRetornoModel>(GetSelectString() + @" WHERE EMPRESA = :Empresa 
                                                                                          AND CODIGO = :Codigo 
                                                                                          AND TABELA_RETORNO = :TabelaRetorno",
                                                                                     new { Empresa, Codigo, TabelaRetorno });

            var query = @"DELETE FROM VEI_TAXA_RETORNO WHERE EMPRESA = :Empresa
					AND CODIGO = :Codigo
					AND TABELA_RETORNO = :TabelaRetorno";

            try
            {
                // Only the key properties are set on this model. TaxaRetorno and InativoConsultas
                // stay at their defaults and are not referenced by the DELETE.
                var result = DbContext.Execute(query, new VeiTaxaRetornoModel { Empresa = Empresa, Codigo = Codigo, TabelaRetorno = TabelaRetorno }, transaction);
                if (result > 0)
                {
                    _funcoesGerais.GravaLogAlteracao(Empresa, 1, "E", "VEI_TAXA_RETORNO", $"{Empresa}-{Codigo}-{TabelaRetorno}", antigo, antigo);
                    return result.ToString() + " registro(s) excluído(s) com sucesso";
                }
                else
                {
                    return "Nenhum registro foi excluído.";
                }
            }
            catch (System.Exception ex)
            {
                var exception = new MelveLin.ExceptionManager.BeltaroException("Erro ao excluir registro na tabela 'VEI_TAXA_RETORNO'.", ex.ToString(), new System.Diagnostics.StackTrace(true), 500);
                throw exception;
            }
        }

        #endregion CRUD
    }
}
