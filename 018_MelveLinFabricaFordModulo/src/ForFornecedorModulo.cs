/*
 * Gives access to FOR_FORNECEDOR rows for one company. One method reads a single row by company
 * and supplier code into a model. The other configures and runs a multi-select lookup over that
 * company's suppliers. The single-row read goes through the DbContext set up by BaseModulo, and
 * the parameterless constructor passes null to the base constructor. The lookup instead hands its
 * own SQL text to SelRegistro.
 */
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Models.Fabrica.Ford;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Data;
using System.Diagnostics.CodeAnalysis;

namespace MelveLin.Fabrica.Ford.Modulo
{
    [SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Necessário para o módulo.")]
    public class ForFornecedorModulo : BaseModulo
    {
        public ForFornecedorModulo() : this(null) { }

        public ForFornecedorModulo(IMelveLinDbContext _dbContext) : base(_dbContext) { }

        public ForFornecedorModel ObterRegistroForFornecedor(ForFornecedorBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            string sql = @"select EMPRESA Empresa,
							   COD_FORNECEDOR CodFornecedor,
							   DES_FORNECEDOR DesFornecedor,
							   VAL_MINIMO_PEDIDO ValMinimoPedido
					      from FOR_FORNECEDOR 
					     where EMPRESA = :Empresa
					       and COD_FORNECEDOR = :CodFornecedor";

            // The column aliases map onto the model's property names, and the Empresa and
            // CodFornecedor properties of the key model fill the bind variables. The optional
            // transaction lets the read take part in a caller's open transaction.
            return DbContext.Obter<ForFornecedorModel>(sql, identificadorRegistro, transaction);
        }

        public SelRegistro SelRegistroForFornecedor(SelRegistroForFornecedorModel pFiltro)
        {
            var oSelRegistro = new SelRegistro();

            oSelRegistro.fChaveTipoString = false;
            oSelRegistro.fCampoChave = "Código";
            oSelRegistro.fSeparadorCampo = ".";
            oSelRegistro.fSeparadorRegistro = ",";
            // Carries the caller's earlier selection into the lookup. The returned SelRegistro
            // keeps its state after execute, so the caller can read the resulting selection from
            // it.
            oSelRegistro.fSelecionados = pFiltro.Selecionados;
            oSelRegistro.fIndice = 0;
            oSelRegistro.fCaption = "Seleção de Fornecedores FORD";
            // The company value is interpolated into the query text rather than bound, which
            // limits the list to that company's suppliers. The two selected columns line up with
            // the two captions set in Colunas.
            oSelRegistro.fCommandText = $@"SELECT 
                                    COD_FORNECEDOR, 
                                    DES_FORNECEDOR
                                    FROM FOR_FORNECEDOR 
                                    WHERE EMPRESA = {pFiltro.Empresa}";

            oSelRegistro.Colunas = new string[] { "Código", "Descrição" };
            oSelRegistro.fMultiplaEscolha = true;

            oSelRegistro.execute();
            return oSelRegistro;
        }
    }
}
