using System.Data.Common;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;

namespace MelveLin.DTO.Interfaces.Pecas
{
    /// <summary>
    /// Item selection, tax indicators and profit calculation for parts.
    /// </summary>
    public interface ISelPecaPaiSelectionModulo
    {
        /// <summary>
        /// An item is picked by the order number of the selection plus its index.
        /// </summary>
        bool ExcluiItemSelecionado(
            IdentificadorBaseAtendimentoModel configuracaoOrigem,
            int numeroDeOrdem,
            int indiceItem,
            DbTransaction dbTransaction = null);

        /// <summary>
        /// Returns the order number of the selection for the given origin.
        /// </summary>
        int ObtemOrdemSelecao(SelPecaPaiConfiguraOrigemModel dadosOrigem, DbTransaction dbTransaction = null);

        /// <summary>
        /// Verifica os estados envolvidos no movimento e retorna o consumFinal e o indPres que serão utilizados posteriormente
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="contato"></param>
        /// <param name="indPres"></param>
        /// <param name="cosFinal"></param>
        /// <param name="pUFRevenda"></param>
        /// <param name="dbTransaction"></param>
        void RetornaIndPresEConsFinal(int empresa,
            int revenda,
            long? contato,
            ref int indPres,
            ref string cosFinal,
            string pUFRevenda,
            System.Data.IDbTransaction dbTransaction = null);


        /// <summary>
        /// Calcula a rentabilidade e o preco custo levando em conta a venda
        /// </summary>
        /// <param name="codItem">item em estoque</param>
        /// <param name="codDepartamento">departamento do item em estoque</param>
        /// <param name="codCliente">cliente</param>
        /// <param name="nroContato">contato</param>
        /// <param name="venda">valor de venda</param>
        /// <param name="ufCliente">estado do cliente</param>
        /// <param name="transacao">transação sendo utilizada</param>
        /// <param name="origem">origem da chamada do método</param>
        /// <param name="valIpi">valor do IPI sendo utilizado</param>
        /// <param name="renta">out rentabilidade</param>
        /// <param name="precoC">out preço custo</param>
        /// <param name="valorD">valor de desconto sendo concecido</param>
        /// <param name="valorImpostoNC">out - valor do imposto para o cliente + eventualmente o IPI caso a empresa utilize a configuração</param>
        /// <param name="valorVendaNR">out - A quantidade de movimentos para o Cliente - a rentabilidade para empresa que está querendo vender</param>
        /// <param name="novoCalcRent">outrentabilidade calculada pese nas informações calculadas no método</param>
        /// <param name="codClienteAnt">cliente informado anteriormente para comparação - param sempre 0</param>
        /// <param name="indicadorPresenca">Indicador de Pessoa do cliente</param>
        /// <param name="valorICMSST">valor do ICMS sendo calculado</param>
        /// <param name="valFrete">valor do frete sendo utilizado</param>
        void CalculaRentabilidadeReal(
            int empresa,
            int revenda,
            int codItem,
            int? codDepartamento,
            int? codCliente,
            long? nroContato,
            double venda,
            string ufCliente,
            string transacao,
            string origem,
            double valIpi,
            ref double renta,
            ref double precoC,
            ref double valorD,
            ref double valorImpostoNC,
            ref double valorVendaNR,
            ref string novoCalcRent,
            int codClienteAnt,
            int indicadorPresenca = 0,
            double valorICMSST = 0,
            double valFrete = 0,
            double? rentabilidadeDesejada = default, bool alteraQuantidadeButton = false,
            System.Data.IDbTransaction dbTransaction = null);

        /// <summary>
        /// Calcula a rentabilidade e o preco custo para a empresa que esta vendendo na condição padrão (não considerar o cliente do item)
        /// </summary>
        /// <param name="codItem">Código do item em estoque</param>
        /// <param name="codDepto">Departamento do item em estoque</param>
        /// <param name="venda">Valor de venda do item em estoque</param>
        /// <param name="ufCliente">UF do cliente que irá receber o item</param>
        /// <param name="renta">out - Rentabilidade</param>
        /// <param name="precoC">out - Preço de custo(O preço de custo do veículo nunca poderá ser uma rentabilidade negativa aqui)</param>
        /// <param name="valorD">out - Valor de desconto(Como utiliza a função CalculaRentPadrao, esse campo nunca será alimentado pelo delphi caso seja utilizado)</param>
        /// <param name="empresa">Empresa sendo utilizada na hora do pedido</param>
        /// <param name="revenda">Revenda sendo utilizada na hora do pedido</param>
        /// <returns>Caso tenhamos retorno 0 o item está sem valor a dedzuzir de IPI, já inclusos na venda</returns>
        int CalculaRentabilidades(
            int codItem,
            int? codDepto,
            double venda,
            string ufCliente,
            ref double renta,
            ref double precoC,
            ref double valorD,
            int empresa, int revenda,
            System.Data.IDbTransaction dbTransaction = null);
    }
}
