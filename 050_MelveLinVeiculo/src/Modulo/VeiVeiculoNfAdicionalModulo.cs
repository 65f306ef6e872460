/*
 * Reads and writes the rows that tie a vehicle to an additional invoice, through the DbContext
 * inherited from BaseModulo. Both queries reuse the column list from GetSelectString, whose
 * aliases match the model's property names so returned rows map onto the model. Every insert,
 * update or delete that touches at least one row is followed by an audit entry through
 * FuncoesGerais. Update and delete read the current row first, so that entry can carry the state
 * before the change. Each method takes an optional transaction, so several calls can run inside
 * one unit of work.
 */
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Veiculo.Modulo
{
    /// <summary>
    /// Additional invoices linked to a vehicle (VEI_VEICULO_NF_ADICIONAL), keyed by company,
    /// vehicle and link type; the link points to the invoice's company, branch and contact.
    /// </summary>
    public class VeiVeiculoNfAdicionalModulo : BaseModulo
    {
        /// <summary>
        /// Helper used in this class only to write the audit entries after a successful change.
        /// </summary>
        FuncoesGerais _funcoesGerais = new FuncoesGerais();

        /// <summary>
        /// Chains to the context constructor with a null context.
        /// </summary>
        public VeiVeiculoNfAdicionalModulo() : this(null) { }

        public VeiVeiculoNfAdicionalModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        #region Consultas

        /// <summary>
        /// Static so the column list can be reused without an instance. The trailing space after
        /// the table name lets callers append a WHERE clause directly.
        /// </summary>
        public static string GetSelectString()
        {
            return @"SELECT EMPRESA Empresa,
                            VEICULO Veiculo,
                            TIPO Tipo,
                            EMPRESA_NF_ADICIONAL EmpresaNfAdicional,
                            REVENDA_NF_ADICIONAL RevendaNfAdicional,
                            CONTATO_NF_ADICIONAL ContatoNfAdicional
                       FROM VEI_VEICULO_NF_ADICIONAL ";
        }

        public List<VeiVeiculoNfAdicionalModel> ObterListaVeiVeiculoNfAdicional(int empresa, IDbTransaction transaction = null)
        {
            // Ordering by vehicle and then type keeps all links of one vehicle together in the
            // list.
            var query = GetSelectString() + " WHERE EMPRESA = :empresa ORDER BY VEICULO, TIPO";
            return DbContext.ObterLista<VeiVeiculoNfAdicionalModel>(query, new { empresa }, transaction);
        }

        /// <summary>
        /// Null when the key matches no link.
        /// </summary>
        public VeiVeiculoNfAdicionalModel ObterRegistroVeiVeiculoNfAdicional(VeiVeiculoNfAdicionalBaseModel identificador, IDbTransaction transaction = null)
        {
            // The parameter names match the property names of the anonymous object built from the
            // key, so binding is by name.
            var query = GetSelectString() + " WHERE EMPRESA = :Empresa AND VEICULO = :Veiculo AND TIPO = :Tipo";
            return DbContext.Obter<VeiVeiculoNfAdicionalModel>(query, new { identificador.Empresa, identificador.Veiculo, identificador.Tipo }, transaction);
        }

        #endregion Consultas

        #region CRUD

        /// <summary>
        /// Returns a message instead of throwing when nothing is inserted. Database errors here are
        /// not caught, unlike in the update and delete methods.
        /// </summary>
        public string CriaRegistroVeiVeiculoNfAdicional(VeiVeiculoNfAdicionalModel registro, IDbTransaction transaction = null)
        {
            var query = @"INSERT INTO VEI_VEICULO_NF_ADICIONAL (
                                EMPRESA,
                                VEICULO,
                                TIPO,
                                EMPRESA_NF_ADICIONAL,
                                REVENDA_NF_ADICIONAL,
                                CONTATO_NF_ADICIONAL)
                          VALUES (
                                :Empresa,
                                :Veiculo,
                                :Tipo,
                                :EmpresaNfAdicional,
                                :RevendaNfAdicional,
                                :ContatoNfAdicional)";

            var result = DbContext.Execute(query, registro, transaction);
            if (result > 0)
            {
                // The log key joins the three key columns with hyphens, so company 1, vehicle
                // "ABC" and type 2 give "1-ABC-2". On insert the new record is passed as both the
                // old and the new state.
                _funcoesGerais.GravaLogAlteracao(registro.Empresa, 1, "I", "VEI_VEICULO_NF_ADICIONAL", $"{registro.Empresa}-{registro.Veiculo}-{registro.Tipo}", registro, registro);
                return "Registro gravado com sucesso";
            }

            return "Nenhum registro foi gravado";
        }

        /// <summary>
        /// The row is found by the original key; the key columns are rewritten with the new values.
        /// </summary>
        public string AlteraRegistroVeiVeiculoNfAdicional(VeiVeiculoNfAdicionalModel registro, VeiVeiculoNfAdicionalBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // Read before the UPDATE runs so the audit entry keeps the values as they were. It is
            // null when the original key matches no row.
            var antigo = ObterRegistroVeiVeiculoNfAdicional(identificadorRegistro, transaction);

            var query = @"UPDATE VEI_VEICULO_NF_ADICIONAL SET
                                EMPRESA = :Empresa,
                                VEICULO = :Veiculo,
                                TIPO = :Tipo,
                                EMPRESA_NF_ADICIONAL = :EmpresaNfAdicional,
                                REVENDA_NF_ADICIONAL = :RevendaNfAdicional,
                                CONTATO_NF_ADICIONAL = :ContatoNfAdicional
                          WHERE EMPRESA = :OriginalEmpresa
                            AND VEICULO = :OriginalVeiculo
                            AND TIPO = :OriginalTipo";

            try
            {
                // The parameter object is built from both arguments and must expose the new values
                // as well as the Original* values used in the WHERE clause.
                var result = DbContext.Execute(query, new VeiVeiculoNfAdicionalUpdateModel(registro, identificadorRegistro), transaction);
                if (result > 0)
                {
                    // The entry is logged under the new key, with the row read before the update
                    // as the old state.
                    _funcoesGerais.GravaLogAlteracao(registro.Empresa, 1, "A", "VEI_VEICULO_NF_ADICIONAL", $"{registro.Empresa}-{registro.Veiculo}-{registro.Tipo}", antigo, registro);
                    return "Registro atualizado com sucesso";
                }

                return "Nenhum registro foi atualizado";
            }
            catch (System.Exception ex)
            {
                // Any failure is rethrown as BeltaroException with status 500, the full text of
                // the inner exception and a stack trace captured at this point.
                throw new MelveLin.ExceptionManager.BeltaroException("Erro ao atualizar registro na tabela 'VEI_VEICULO_NF_ADICIONAL'. Verifique se a tabela está em uso, ou se há alguma FK vinculada.", ex.ToString(), new System.Diagnostics.StackTrace(true), 500);
            }
        }

        public string ExcluiRegistroVeiVeiculoNfAdicional(int empresa, string veiculo, int tipo, IDbTransaction transaction = null)
        {
            // Fetched first because the row no longer exists once deleted. The audit entry then
            // stores it as both the old and the new state.
            var antigo = ObterRegistroVeiVeiculoNfAdicional(new VeiVeiculoNfAdicionalBaseModel { Empresa = empresa, Veiculo = veiculo, Tipo = tipo }, transaction);

            var query = @"DELETE FROM VEI_VEICULO_NF_ADICIONAL
                           WHERE EMPRESA = :Empresa
                             AND VEICULO = :Veiculo
                             AND TIPO = :Tipo";

            try
            {
                var result = DbContext.Execute(query, new { Empresa = empresa, Veiculo = veiculo, Tipo = tipo }, transaction);
                if (result > 0)
                {
                    _funcoesGerais.GravaLogAlteracao(empresa, 1, "E", "VEI_VEICULO_NF_ADICIONAL", $"{empresa}-{veiculo}-{tipo}", antigo, antigo);
                    // The message starts with the count of deleted rows returned by Execute.
                    return result.ToString() + " registro(s) excluído(s) com sucesso";
                }

                return "Nenhum registro foi excluído.";
            }
            catch (System.Exception ex)
            {
                throw new MelveLin.ExceptionManager.BeltaroException("Erro ao excluir registro na tabela 'VEI_VEICULO_NF_ADICIONAL'.", ex.ToString(), new System.Diagnostics.StackTrace(true), 500);
            }
        }

        #endregion CRUD
    }
}
