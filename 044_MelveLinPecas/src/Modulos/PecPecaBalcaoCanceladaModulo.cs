/*
 * Records cancelled counter-sale items in PEC_PECA_BALCAO_CANCELADA. IncluiItemPaf builds the row
 * from loose arguments, numbering it when needed, and passes it to the insert method. The insert
 * method throws BeltaroException when no row was written.
 */
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Linq;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// Módulo para manipular registros na tabela 'PecPecaBalcaoCancelada'
    /// </summary>
    public class PecPecaBalcaoCanceladaModulo : BaseModulo
    {
        /// <summary> Cria um registro na tabela 'PecPecaBalcaoCancelada' </summary>
        public string CriaRegistroPecPecaBalcaoCancelada(PecPecaBalcaoCanceladaModel registro, System.Data.IDbTransaction transaction = null)
        {
            string strSQL = @"INSERT INTO PEC_PECA_BALCAO_CANCELADA (
					EMPRESA,
					REVENDA,
					USUARIO,
					ATENDE_BALCAO,
					ITEM_ESTOQUE,
					ORDEM,
					QUANTIDADE,
					VAL_UNITARIO,
					VAL_DESCONTO,
					VAL_TOTAL,
					TIPO_ALTERACAO,
					DATA_HORA_ALTERACAO,
					TIPO_ITEM)
					VALUES (
					:Empresa,
					:Revenda,
					:Usuario,
					:AtendeBalcao,
					:ItemEstoque,
					:Ordem,
					:Quantidade,
					:ValUnitario,
					:ValDesconto,
					:ValTotal,
					:TipoAlteracao,
					:DataHoraAlteracao,
					:TipoItem)";
            // Unlike the other create methods in these modules, zero affected rows is thrown as an
            // error instead of returned as a message.
            if (DbContext.Execute(strSQL, registro, transaction) > 0)
            {
                return "Registro gravado com sucesso";
            }
            throw new BeltaroException("Nenhum registro foi gravado");
        }

        /// <summary> Cria um registro na tabela 'PecPecaBalcaoCancelada' </summary>
        public void IncluiItemPaf(
			int empresa, 
			int revenda,
			int usuario,
			int ordem, 
			long contato,
			int itemEstoque,
			double quantidade,
			double valor,
			double desconto,
			char? tipoInclusao,
			char? tipoItem,
			System.DateTime dataAlteracao)
        {
			// An ordem of 0 asks for the next number: MAX(ORDEM)+1 within the same empresa,
			// revenda and contato, or 1 when none exist. With existing orders 1, 2 and 4 the new
			// one is 5. Neither the lookup nor the insert takes a transaction.
			if (ordem == 0)
            {
				var strSQL = @"select COALESCE(MAX(ORDEM), 0) + 1 ORDEM  from PEC_PECA_BALCAO_CANCELADA     
                      where EMPRESA = :empresa
                        and REVENDA = :revenda
                        and ATENDE_BALCAO = :contato ";
				ordem = DbContext.ExecuteScalar<int>(strSQL, new {empresa, revenda, contato });
            }
			// ValTotal applies the discount per unit: quantity 3, value 10 and discount 2 give 3 ×
			// 8 = 24. The returned message is discarded; a failure arrives as the exception.
			CriaRegistroPecPecaBalcaoCancelada(new PecPecaBalcaoCanceladaModel
			{
				Empresa = empresa,
				Revenda = revenda,
				Usuario = usuario,
				AtendeBalcao = contato,
				ItemEstoque = itemEstoque,
				Ordem = ordem,
				Quantidade = quantidade,
				ValUnitario = valor,
				ValDesconto = desconto,
				ValTotal = quantidade * (valor - desconto),
				TipoAlteracao = tipoInclusao,
				DataHoraAlteracao = dataAlteracao,
				TipoItem = tipoItem
            });
		}

    }
}
