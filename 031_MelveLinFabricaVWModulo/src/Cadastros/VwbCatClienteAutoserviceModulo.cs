using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO;
using MelveLin.DTO.Models.Fabrica.VW;
using MelveLin.ExceptionManager;
using MelveLin.Infra;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Interfaces.Faturamento;

namespace MelveLin.Fabrica.VW.Modulo.Cadastros
{
    /// <summary>
    /// Classe de regras de negócios da entidade VWB_CAT_CLIENTE_AUTOSERVICE.
    /// Tabela que faz o vinculo do cadastro de cliente AutoService VW para a LM.
    /// </summary>
    public class VwbCatClienteAutoserviceModulo : BaseModulo
    {
        /// <summary>
        /// Construtor padrão
        /// </summary>
        public VwbCatClienteAutoserviceModulo() : this(null)
        {
        }

        /// <summary>
        /// Construtor utilizado apenas quando é necessario que a classe trabalhe com a mesma conexao do dbContext que esta sendo enviado
        /// </summary>
        /// <param name="dbContext"></param>
        public VwbCatClienteAutoserviceModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// Retorna uma lista de VwbCatClienteAutoserviceModel para uso das classes da camada de negócio. 
        /// Caso haja necessidades de trabalhar com statements diferentes (estilo outro join) para as chaves deste model, você deve copiar e colar o codigo abaixo e altera-lo para generar um novo método na classe.
        /// </summary>
        /// <param name="transaction"></param>
        public List<VwbCatClienteAutoserviceModel> ObterListaVwbCatClienteAutoservice(IDbTransaction transaction = null)
        {
            // There is no filter, so every category in the table is returned.
            string sql = @"SELECT 
						COD_CATEGORIA CodCategoria,
						DES_CATEGORIA DesCategoria
					FROM VWB_CAT_CLIENTE_AUTOSERVICE";

            // An empty parameter object is passed because the statement has no bind variables.
            return base.DbContext.ObterLista<VwbCatClienteAutoserviceModel>(sql, new {}, transaction);
        }

        /// <summary>
        /// Retorna apenas um registro VwbCatClienteAutoserviceModel para uso das classes da camada de negócio
        /// </summary>
        /// <param name="identificadorRegistro"></param>
        /// <param name="transaction"></param>
        public VwbCatClienteAutoserviceModel ObterRegistroVwbCatClienteAutoservice(VwbCatClienteAutoserviceBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // CodCategoria is the only key, so at most one row is expected.
            string sql = @"SELECT 
						COD_CATEGORIA CodCategoria,
						DES_CATEGORIA DesCategoria
					FROM VWB_CAT_CLIENTE_AUTOSERVICE 
					WHERE 
						COD_CATEGORIA = :CodCategoria";

            // Only CodCategoria of identificadorRegistro is read by this statement. The base model
            // is enough to identify the row.
            return base.DbContext.Obter<VwbCatClienteAutoserviceModel>(sql, identificadorRegistro, transaction);
        }

        /// <summary>
        /// Cria um registro VwbCatClienteAutoserviceModel. Caso haja necessidades de fazer "cargas" de dados nesta tabela.
        /// Procure por métodos nesta entidade que comecem com "CriaRegistro" ou por "InsertBatch..." , estes dois seguem a mesma ideia de carga de dados via parametros otimizados.
        /// </summary>
        /// <param name="registro"></param>
        /// <param name="transaction"></param>
        public string CriaRegistroVwbCatClienteAutoservice(VwbCatClienteAutoserviceModel registro, IDbTransaction transaction = null)
        {
            string sql = @"INSERT INTO VWB_CAT_CLIENTE_AUTOSERVICE (
					COD_CATEGORIA,
					DES_CATEGORIA)
					VALUES (
					:CodCategoria,
					:DesCategoria)";

            // Zero rows affected raises an exception. Other database errors, such as a duplicate
            // code, propagate unwrapped because there is no catch here.
            var registroSalvo = base.DbContext.Execute(sql, registro, transaction);
            if (registroSalvo > 0)
                return "Registro gravado com sucesso";
            else
                throw new BeltaroException("Nenhum registro foi gravado");
        }

        /// <summary>
        /// Altera um registro VwbCatClienteAutoserviceModel. Lembre-se deve passar ao menos uma propriedade modificada registro para gerar o UPDATE.
        /// </summary>
        /// <param name="registro"></param>
        /// <param name="identificadorRegistro"></param>
        /// <param name="transaction"></param>
        public string AlteraRegistroVwbCatClienteAutoservice(VwbCatClienteAutoserviceModel registro, VwbCatClienteAutoserviceBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // The SET clause also rewrites COD_CATEGORIA, so a category can be renamed. The row is
            // located by the original code, which the update model takes from
            // identificadorRegistro as OriginalCodCategoria.
            string sql = @"UPDATE VWB_CAT_CLIENTE_AUTOSERVICE SET 
						COD_CATEGORIA = :CodCategoria,
						DES_CATEGORIA = :DesCategoria
					WHERE
						COD_CATEGORIA = :OriginalCodCategoria";

            try
            {
                // The update model merges the new values with the original key. Passing registro
                // alone would leave :OriginalCodCategoria unbound.
                var registroSalvo = DbContext.Execute(sql, new VwbCatClienteAutoserviceUpdateModel(registro, identificadorRegistro), transaction);
                if (registroSalvo > 0)
                    return "Registro atualizado com sucesso";
                else
                    throw new BeltaroException("Nenhum registro foi atualizado");
            }
            catch (Exception ex)
            {
                // The full ex.ToString() text, including the stack trace, is appended to the
                // message, and ex.Message is passed separately.
                throw new BeltaroException(ex, "Erro ao atualizar registro na tabela 'VWB_CAT_CLIENTE_AUTOSERVICE'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), ex.Message);
            }
        }

        /// <summary>
        /// Deletion is refused while the category is linked to a local customer category. Only when
        /// no link is found is the physical delete performed.
        /// </summary>
        public string ExcluiRegistroVwbCatClienteAutoservice(string codCategoria, IFatCategoriaClienteModulo fatCategoriaClienteModulo)
        {
            // The link check takes no transaction, so it runs separately from the delete that
            // follows.
            if (fatCategoriaClienteModulo.VerificaVinculoCategoriaClienteAutoServiceVw(codCategoria))
            {
                throw new BeltaroException($"Categoria de Cliente AutoService [{codCategoria}] está vinculada a uma Categoria de Cliente. {Environment.NewLine} Não é possível excluir.");
            }

            // This call resolves to the overload below with a null transaction.
            return ExcluiRegistroVwbCatClienteAutoservice(codCategoria);
        }

        /// <summary>
        /// Método para excluir registro(s) na tabela 'VWB_CAT_CLIENTE_AUTOSERVICE'
        /// <para> Caso haja "filhos" atrelados a este registro pai, deve-se excluir/desvincular os registros filhos antes de excluir este registro</para>
        /// Caso haja necessidade de desativar alguma chave dessa tabela, recomenda-se que a chave PROPRIO seja setada como N, no lugar de excluir via exclusão física do banco de dados.
        /// </summary>
        /// <param name="codCategoria"></param>
        /// <param name="transaction"></param>
        public string ExcluiRegistroVwbCatClienteAutoservice(string codCategoria, IDbTransaction transaction = null)
        {
            // This is a physical delete by key. Per the class note, child rows must be removed or
            // unlinked first, or the database may reject the statement.
            string sql = @"DELETE FROM VWB_CAT_CLIENTE_AUTOSERVICE WHERE COD_CATEGORIA = :CodCategoria";

            try
            {
                // Only CodCategoria is needed on the parameter model. Its other properties are not
                // referenced by the SQL.
                int registrosExcluidos = DbContext.Execute(sql, new VwbCatClienteAutoserviceModel() { CodCategoria = codCategoria }, transaction);
                // A returned count above zero is reported back in the message text, for example "1
                // registro(s) excluído(s) com sucesso".
                if (registrosExcluidos > 0)
                    return registrosExcluidos.ToString() + " registro(s) excluído(s) com sucesso";
                else
                    throw new BeltaroException("Nenhum registro foi excluído.");
            }
            catch (Exception ex)
            {
                throw new BeltaroException(ex, "Erro ao excluir registro na tabela 'VWB_CAT_CLIENTE_AUTOSERVICE'." + ex.ToString(), ex.Message);
            }
        }


    }
}
