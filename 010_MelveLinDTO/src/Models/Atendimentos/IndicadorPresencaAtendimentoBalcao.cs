namespace MelveLin.DTO.Models.Atendimentos
{
    /// <summary>
    /// Data used to suggest the presence indicator. A UfEntrega different from the customer's UF
    /// leads the suggestion to code 1, an internet operation.
    /// </summary>
    public class IndicadorPresencaAtendimentoBalcao
    {
        /// <summary>
        /// 1) Operação Realizada por Internet. 2) Não Consumidor com Entrega e Orçamento Tradicional. 3) Consumidor com Entrega e Orçamento Tradicional. 4) Faturamento Teleatend./Eletrôni. 9) Venda Presencial c/ Entrega massiva. 0) Não se aplica.
        /// </summary>
        public int? IndicadorPresenca { get; set; }

        /// <summary>
        /// S - Cliente Consumidor. N - CLiente Normal
        /// </summary>
        public char? ConsumidorFinal { get; set; }

        /// <summary>
        /// UF REFERENTE AO MUNICIPIO DO ENDEREÇO DE ENTREGA, ESTE CAMPO E UTILIZADO PARA VERIFICAÇÃO DO INDICADOR DE PRESENÇA (1) OPERAÇÃO REALIZADA POR INTERNET, QUANDO O CAMPO DE ENTREGA UF É DIFERENTE DO CAMPO UF DO CLIENTE, O SISTEMA IRA SUGERIR O INDICADOR DE PRESENÇA COM0 OPERAÇÃO REALIZADA POR INTERNET (1).
        /// </summary>
        public string UfEntrega { get; set; }

        /// <summary>
        /// F - Física J - Jurídica
        /// </summary>
        public char FisicaJuridica { get; set; }

        /// <summary>
        /// S - Contribuinte N - Não Contribuinte
        /// </summary>
        public char ConsumidorFinalCat { get; set; }
    }
}
