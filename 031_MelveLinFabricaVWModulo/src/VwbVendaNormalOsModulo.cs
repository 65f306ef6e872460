using System.Collections.Generic;
using System.Data;
using MelveLin.DTO;
using MelveLin.DTO.Models.Fabrica.VW;
using MelveLin.ExceptionManager;
using MelveLin.Infra;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Fabrica.VW.Modulo
{
    /// <summary>
    /// Classe de regras de negócios da entidade VWB_VENDA_NORMAL_OS.
    /// Tabela que contém as Venda Normal de OS
    /// </summary>
    public class VwbVendaNormalOsModulo : BaseModulo
    {
        /// <summary>
        /// Construtor padrão
        /// </summary>
        public VwbVendaNormalOsModulo() : this(null)
        {
        }

        /// <summary>
        /// Construtor utilizado apenas quando é necessario que a classe trabalhe com a mesma conexao do dbContext que esta sendo enviado
        /// </summary>
        /// <param name="dbContext"></param>
        public VwbVendaNormalOsModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// Retorna uma lista de VwbVendaNormalOsModel para uso das classes da camada de negócio. 
        /// Caso haja necessidades de trabalhar com statements diferentes (estilo outro join) para as chaves deste model, você deve copiar e colar o codigo abaixo e altera-lo para generar um novo método na classe.
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="nroOs"></param>
        /// <param name="lancamentos"></param>
        /// <param name="transaction"></param>
        public List<VwbVendaNormalOsModel> ObterListaVwbVendaNormalOs(int empresa, int revenda, int nroOs, List<int> lancamentos, IDbTransaction transaction = null)
        {
            // Every column is aliased to the model property name so the data layer can map rows by
            // name. All three keys and the list of entry numbers must match, so this returns only
            // the requested entries of one service order.
            string sql = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						NRO_OS NroOs,
						NRO_LANCAMENTO NroLancamento,
						TIPO_CONSUMO TipoConsumo,
						QUANTIDADE Quantidade,
						CASA_DECIMAL CasaDecimal,
						INDICADOR_VENDA IndicadorVenda,
						DTA_DOCUMENTO DtaDocumento,
						DTA_GERACAO_1 DtaGeracao1,
						DTA_GERACAO_2 DtaGeracao2,
						DTA_TRANSMISSAO DtaTransmissao,
						NUM_TRANSMISSAO NumTransmissao,
						INCLUIDO Incluido,
						SINAL Sinal,
						TIPO_SAIDA TipoSaida,
						DES_SAIDA DesSaida,
						ATUALIZA_DEMANDA AtualizaDemanda,
						QTD_FRACIONADA_VERIFICADA QtdFracionadaVerificada
					FROM VWB_VENDA_NORMAL_OS
						 WHERE EMPRESA = :empresa AND REVENDA = :revenda AND NRO_OS = :nroOs AND NRO_LANCAMENTO IN :lancamentos ";

            // The anonymous object's member names must match the bind names in the SQL. The list
            // in lancamentos is bound to the IN clause as a collection, not as a single value.
            return base.DbContext.ObterLista<VwbVendaNormalOsModel>(sql, new { empresa, revenda, nroOs, lancamentos }, transaction);
        }

        /// <summary>
        /// Cria um registro VwbVendaNormalOsModel. Caso haja necessidades de fazer "cargas" de dados nesta tabela.
        /// Procure por métodos nesta entidade que comecem com "CriaRegistro" ou por "InsertBatch..." , estes dois seguem a mesma ideia de carga de dados via parametros otimizados.
        /// </summary>
        /// <param name="registro"></param>
        /// <param name="transaction"></param>
        public string CriaRegistroVwbVendaNormalOs(VwbVendaNormalOsModel registro, IDbTransaction transaction = null)
        {
            // Each bind name must equal a property of VwbVendaNormalOsModel, because the model
            // itself is passed as the parameter object.
            string sql = @"INSERT INTO VWB_VENDA_NORMAL_OS (
					EMPRESA,
					REVENDA,
					NRO_OS,
					NRO_LANCAMENTO,
					TIPO_CONSUMO,
					QUANTIDADE,
					CASA_DECIMAL,
					INDICADOR_VENDA,
					DTA_DOCUMENTO,
					DTA_GERACAO_1,
					DTA_GERACAO_2,
					DTA_TRANSMISSAO,
					NUM_TRANSMISSAO,
					INCLUIDO,
					SINAL,
					TIPO_SAIDA,
					DES_SAIDA,
					ATUALIZA_DEMANDA,
					QTD_FRACIONADA_VERIFICADA)
					VALUES (
					:Empresa,
					:Revenda,
					:NroOs,
					:NroLancamento,
					:TipoConsumo,
					:Quantidade,
					:CasaDecimal,
					:IndicadorVenda,
					:DtaDocumento,
					:DtaGeracao1,
					:DtaGeracao2,
					:DtaTransmissao,
					:NumTransmissao,
					:Incluido,
					:Sinal,
					:TipoSaida,
					:DesSaida,
					:AtualizaDemanda,
					:QtdFracionadaVerificada)";

            // This insert has no try/catch, so a database error reaches the caller as thrown by
            // the data layer, without the table-specific message the other modules add.
            var registroSalvo = base.DbContext.Execute(sql, registro, transaction);
            // If zero rows are affected, an exception is raised instead of a message being
            // returned. Callers only ever receive the success text or an exception.
            if (registroSalvo > 0)
                return "Registro gravado com sucesso";
            else
                throw new BeltaroException("Nenhum registro foi gravado");
        }

        /// <summary>
        /// Método para excluir registro(s) na tabela 'VWB_VENDA_NORMAL_OS'
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="nroOs"></param>
        /// <param name="nroLancamento"></param>
        /// <param name="transaction"></param>
        public void ExcluiRegistroVwbVendaNormalOs(int empresa, int revenda, int nroOs, int nroLancamento,
            IDbTransaction transaction = null)
        {
            // The full four-part key is required, so at most one entry of one order is removed per
            // call.
            string sql = @"DELETE FROM VWB_VENDA_NORMAL_OS WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND NRO_OS = :NroOs
					AND NRO_LANCAMENTO = :NroLancamento";

            // A model carrying only the key fields serves as the parameter object. The
            // affected-row count is ignored, so deleting a row that does not exist ends silently.
            DbContext.Execute(sql, new VwbVendaNormalOsModel() { Empresa = empresa, Revenda = revenda, NroOs = nroOs, NroLancamento = nroLancamento }, transaction);
        }
    }
}
