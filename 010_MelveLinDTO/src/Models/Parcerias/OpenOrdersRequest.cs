using System;

namespace MelveLin.DTO.Models.Parcerias
{
    public class OpenOrdersRequest
    {
        public int Empresa { get; set; }
        public int? Revenda { get; set; }
        public string pedido { get; set; }
        public string cnpj { get; set; }
        public int? cliente { get; set; }
        public string nome { get; set; }
        /// <summary>
        /// Status and Prioridade are single-character filters; null leaves that filter out.
        /// </summary>
        public char? Status { get; set; }
        public char? Prioridade { get; set; }
        /// <summary>
        /// Both ends of the date range are optional, so either can be left open.
        /// </summary>
        public DateTime? dataInicio { get; set; }
        public DateTime? dataFinal { get; set; }

    }

    public class OpenOrdersResponse : OpenOrdersModel
    {

        //montado de acordo com a empresa e revenda
        public string EmpresaRevenda { get; set; }
    }

    public class OpenOrdersModel
    {
        //0 pedido com processamento ok
        //1 pedido aguardando processamento
        //2 pedido com erro de processamento
        //3 pedido com pendencia
        //4 pedido cancelado
        public string Status { get; set; }

        //id do pedido
        public string Pedido { get; set; }
        //Se não ocorrer processamento do pedido, deve retornar 94-Teste para diferenciar do
        //pedido real, deste modo nao havendo conflito de numerações
        public string PedidoDn { get; set; }
        //Data de criacao do pedido
        public DateTime DtaPedido { get; set; }
        //Numero do romaneio, consulta diretamento na tebela pedido_vendas
        public decimal Romaneio { get; set; }
        //Soma da quantidade de produtos
        public int QtdPedida { get; set; }
        //Prioridade do pedido
        public string Prioridade { get; set; }
        //Soma da quantidade de produtos atendidos
        public int QtdAtendida { get; set; }
        //Soma da quantidade de produtos a atender
        public int QtdBO { get; set; }
        //Se o pedido tem multiplos itens, cada um possuira uma sequencia. Comeca em 1
        public int Sequencia { get; set; }
        //CNPJ do cliente
        public string Cnpj { get; set; }
        //id do cliente
        public int Cliente { get; set; }
        //Nome do cliente
        public string Nome { get; set; }
        //Endereco do cliente
        public string Endereco { get; set; }
        //Complemento do endereco
        public string Complemento { get; set; }
        //Codigo da peca pedido
        public string CodPublicoItem { get; set; }
        //Descrição do item
        public string DesItem { get; set; }
        //Preco unitario da peça
        public decimal PrecoPublico { get; set; }
        //campos de disponibilidade epecial, sempre retorna vazio
        public string Disponivel { get; set; }
        //Unidade Federativa
        public string UF { get; set; }
        //Cidade
        public string Cidade { get; set; }
        //valor total do pedido?
        public double ValTotal { get; set; }
        //valor descontado
        public double ValDesconto { get; set; }

    }
}
