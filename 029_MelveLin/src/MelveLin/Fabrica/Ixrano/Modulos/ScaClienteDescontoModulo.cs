/*
 * Reads and writes rows of the SCA_CLIENTE_DESCONTO table through the DbContext inherited from
 * BaseModulo. It can list every row, list rows for one EMPRESA and REVENDA, fetch one row, insert,
 * update and delete. One row is picked out by four columns: EMPRESA, REVENDA, TIPO_MARGEM and
 * COD_MARGEM. The fetch, update and delete statements all filter on that same set. Each method
 * passes its optional transaction straight to the DbContext call, so a caller can run several of
 * these statements in one unit of work. The write methods turn the affected-row count into a
 * Portuguese status message.
 */
using System.Collections.Generic; 
using MelveLin.Infra.Modulos; 
using System.Data; 
using MelveLin.Infra.Interfaces; 
using System; 
using MelveLin.DTO.Models.Fabrica.Ixrano; 
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.ExceptionManager; 
using MelveLin.Fabrica.Ixrano.Modulos;

 
namespace MelveLin.Fabrica.Ixrano.Modulos 
{
    public class ScaClienteDescontoModulo : BaseModulo 
    {
        /// <summary>
        /// Chains to the other constructor with a null context.
        /// </summary>
        public ScaClienteDescontoModulo() : this(null) { }

        public ScaClienteDescontoModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

		/// <summary>
		/// Returns all rows, with no filter. The empty anonymous object supplies no parameters.
		/// Each column is aliased to the model's property name.
		/// </summary>
		public List<ScaClienteDescontoModel> ObterListaScaClienteDesconto(IDbTransaction transaction = null)
        {
			var sql = 
				$@"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						TIPO_MARGEM TipoMargem,
						COD_MARGEM CodMargem,
						DTA_VALIDADE_MARGEM DtaValidadeMargem,
						PERCENT1 Percent1,
						PERCENT2 Percent2,
						PERCENT3 Percent3,
						PERCENT4 Percent4,
						PERCENT5 Percent5,
						TAXA_JUROS TaxaJuros
					FROM SCA_CLIENTE_DESCONTO ";
				var retorno = DbContext.ObterLista<ScaClienteDescontoModel>(sql, new { }, transaction);
				return retorno;
        }

		/// <summary>
		/// Same column list as the unfiltered overload. The lowercase :empresa and :revenda take
		/// their values from the anonymous object { empresa, revenda }.
		/// </summary>
		public List<ScaClienteDescontoModel> ObterListaScaClienteDesconto(int empresa, int revenda, IDbTransaction transaction = null)
        {
			var sql = 
				$@"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						TIPO_MARGEM TipoMargem,
						COD_MARGEM CodMargem,
						DTA_VALIDADE_MARGEM DtaValidadeMargem,
						PERCENT1 Percent1,
						PERCENT2 Percent2,
						PERCENT3 Percent3,
						PERCENT4 Percent4,
						PERCENT5 Percent5,
						TAXA_JUROS TaxaJuros
					FROM SCA_CLIENTE_DESCONTO
						 WHERE EMPRESA = :empresa AND REVENDA = :revenda ";
				var retorno = DbContext.ObterLista<ScaClienteDescontoModel>(sql, new { empresa, revenda }, transaction);
				return retorno;
        }

        /// <summary>
        /// The four key parameters take their values from identificadorRegistro, so it only needs
        /// to carry the key fields, not a whole row.
        /// </summary>
        public ScaClienteDescontoModel ObterRegistroScaClienteDesconto(ScaClienteDescontoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            var sql = 
                $@"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						TIPO_MARGEM TipoMargem,
						COD_MARGEM CodMargem,
						DTA_VALIDADE_MARGEM DtaValidadeMargem,
						PERCENT1 Percent1,
						PERCENT2 Percent2,
						PERCENT3 Percent3,
						PERCENT4 Percent4,
						PERCENT5 Percent5,
						TAXA_JUROS TaxaJuros
					FROM SCA_CLIENTE_DESCONTO 
					WHERE 
						EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND TIPO_MARGEM = :TipoMargem
					AND COD_MARGEM = :CodMargem";
			var retorno = DbContext.Obter<ScaClienteDescontoModel>(sql, identificadorRegistro, transaction);
			return retorno;
        }

        /// <summary>
        /// This method has no try/catch. An insert that fails, such as one with a duplicate key,
        /// reaches the caller with the DbContext's own exception, not the BeltaroException that
        /// update and delete throw.
        /// </summary>
        public string CriaRegistroScaClienteDesconto(ScaClienteDescontoModel registro, IDbTransaction transaction = null)
        {
			var sql = 
				$@"INSERT INTO SCA_CLIENTE_DESCONTO (
					EMPRESA,
					REVENDA,
					TIPO_MARGEM,
					COD_MARGEM,
					DTA_VALIDADE_MARGEM,
					PERCENT1,
					PERCENT2,
					PERCENT3,
					PERCENT4,
					PERCENT5,
					TAXA_JUROS)
					VALUES (
					:Empresa,
					:Revenda,
					:TipoMargem,
					:CodMargem,
					:DtaValidadeMargem,
					:Percent1,
					:Percent2,
					:Percent3,
					:Percent4,
					:Percent5,
					:TaxaJuros)";
				// Zero affected rows gives the "Nenhum registro" message, not an exception.
				if (DbContext.Execute(sql, registro, transaction) > 0)
				{
					return "Registro gravado com sucesso";
                }
                else
				{
					return "Nenhum registro foi gravado";
				}
        }

        /// <summary>
        /// The SET list rewrites the key columns too, so an update can move a row to a new key. The
        /// Original* parameters in the WHERE find the row by its old key.
        /// ScaClienteDescontoUpdateModel combines registro and identificadorRegistro so that one
        /// parameter object supplies both groups.
        /// </summary>
        public string AlteraRegistroScaClienteDesconto(ScaClienteDescontoModel registro, ScaClienteDescontoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
			var sql = 
				$@"UPDATE SCA_CLIENTE_DESCONTO SET 
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						TIPO_MARGEM = :TipoMargem,
						COD_MARGEM = :CodMargem,
						DTA_VALIDADE_MARGEM = :DtaValidadeMargem,
						PERCENT1 = :Percent1,
						PERCENT2 = :Percent2,
						PERCENT3 = :Percent3,
						PERCENT4 = :Percent4,
						PERCENT5 = :Percent5,
						TAXA_JUROS = :TaxaJuros
					WHERE
						EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda
					AND TIPO_MARGEM = :OriginalTipoMargem
					AND COD_MARGEM = :OriginalCodMargem";
            try
            {
				if (DbContext.Execute(sql, new ScaClienteDescontoUpdateModel(registro, identificadorRegistro), transaction) > 0)
				{
					return "Registro atualizado com sucesso";
                }
                else
				{
					return "Nenhum registro foi atualizado";
				}  
			}
            catch (Exception ex)
            {
				// Any failure is rethrown as BeltaroException. The original exception's full text
				// is appended to the message.
				throw new BeltaroException($@"Erro ao atualizar registro na tabela 'SCA_CLIENTE_DESCONTO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada.{ex.ToString()}", "");
            }              
        }

		/// <summary>
		/// The four key values come in as separate ints. They are packed into a model with only
		/// those properties set, which acts purely as the parameter carrier.
		/// </summary>
		public string ExcluiRegistroScaClienteDesconto(int Empresa, int Revenda, int TipoMargem, int CodMargem, IDbTransaction transaction = null)
        {
			var sql = $@"DELETE FROM SCA_CLIENTE_DESCONTO WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND TIPO_MARGEM = :TipoMargem
					AND COD_MARGEM = :CodMargem";
            try
            {
				var retorno = DbContext.Execute(sql, new ScaClienteDescontoModel 
						{
				Empresa = Empresa,
				Revenda = Revenda,
				TipoMargem = TipoMargem,
				CodMargem = CodMargem,
			}
, transaction);
				// The success message carries the real count, so deleting one row yields "1
				// registro(s) excluído(s) com sucesso".
				if (retorno > 0)
					return retorno + " registro(s) excluído(s) com sucesso";
				else
					return "Nenhum registro foi excluído.";
            }
            catch (Exception ex)
            {
				throw new BeltaroException($@"Erro ao excluir registro na tabela 'SCA_CLIENTE_DESCONTO'.{ex.ToString()}");
            }              
        }
    }
}
