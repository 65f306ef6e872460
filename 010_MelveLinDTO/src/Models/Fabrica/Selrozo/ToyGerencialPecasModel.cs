/*
 * Defines a report row of stock, cost and demand figures, including 24-week totals, plus three
 * detail lists. ListaTituloColunaDemandaMensal holds column titles, while each DemandaMensal row
 * has a title and twelve fixed month values. Each DemandaSemanal holds one week's demand,
 * frequencies, class codes and stock figures. Both row classes offer a copy constructor alongside
 * a parameterless one.
 */
namespace MelveLin.DTO.Models.Fabrica.Selrozo
{
    public class ToyGerencialPecasModel
    {
        public string ItemEstoquePub { get; set; }
        public string DesItemEstoque { get; set; }
        public string Icc { get; set; }
        public string Scc { get; set; }
        public decimal VendaPerdida { get; set; }
        public int FrequenciaPerdida { get; set; }
        public string UnidadeMedida { get; set; }
        public decimal Indice { get; set; }
        public decimal Mip { get; set; }
        public decimal Disponivel { get; set; }
        public decimal Pendente { get; set; }
        public decimal CustoReposicao { get; set; }
        public decimal BoCliente { get; set; }
        public decimal SugestaoPedido { get; set; }
        public decimal DemandaMediaMensal24Semanas { get; set; }
        public decimal DemandaTotalPorICC24Semanas { get; set; }
        public decimal FrequenciaTotalPorICC24Semanas { get; set; }
        public string Incorporado { get; set; }
        public decimal Embalagem { get; set; }
        public decimal LoteCompra { get; set; }
        public decimal DemandaPrevistaAcessorios { get; set; }
        /// <summary>
        /// The three lists have no initializer, so they are null until a caller assigns them.
        /// </summary>
        public List<string> ListaTituloColunaDemandaMensal { get; set; }
        public List<DemandaMensal> ListaDemandaMensal { get; set; }
        public List<DemandaSemanal> ListaDemandaSemana { get; set; }
    }

    /// <summary>
    /// The months are fixed properties rather than a collection, so adding a thirteenth month needs
    /// a new property and a matching change to the copy constructor.
    /// </summary>
    public class DemandaMensal
    {
        public string TituloDemanda { get; set; }
        public decimal Mes1 { get; set; }
        public decimal Mes2 { get; set; }
        public decimal Mes3 { get; set; }
        public decimal Mes4 { get; set; }
        public decimal Mes5 { get; set; }
        public decimal Mes6 { get; set; }
        public decimal Mes7 { get; set; }
        public decimal Mes8 { get; set; }
        public decimal Mes9 { get; set; }
        public decimal Mes10 { get; set; }
        public decimal Mes11 { get; set; }
        public decimal Mes12 { get; set; }

        public DemandaMensal() { }
        /// <summary>
        /// Copies the title and all twelve month values one by one; since they are a string and
        /// decimals, the new row shares nothing mutable with the source. A null argument throws
        /// NullReferenceException.
        /// </summary>
        public DemandaMensal(DemandaMensal demandaMensal)
        {
            TituloDemanda = demandaMensal.TituloDemanda;
            Mes1 = demandaMensal.Mes1;
            Mes2 = demandaMensal.Mes2;
            Mes3 = demandaMensal.Mes3;
            Mes4 = demandaMensal.Mes4;
            Mes5 = demandaMensal.Mes5;
            Mes6 = demandaMensal.Mes6;
            Mes7 = demandaMensal.Mes7;
            Mes8 = demandaMensal.Mes8;
            Mes9 = demandaMensal.Mes9;
            Mes10 = demandaMensal.Mes10;
            Mes11 = demandaMensal.Mes11;
            Mes12 = demandaMensal.Mes12;
        }
    }

    public class DemandaSemanal
    {
        public int Semana { get; set; }
        public decimal Demanda { get; set; }
        public decimal Frequencia { get; set; }
        public decimal FrequenciaPerdida { get; set; }
        public string Icc { get; set; }
        public string Scc { get; set; }
        public decimal Ssd { get; set; }
        public decimal MediaMensal { get; set; }
        public string Incorporado { get; set; }

        public DemandaSemanal() { }
        /// <summary>
        /// Copies all nine properties field by field, giving a row that can be edited without
        /// touching the source; a null argument throws NullReferenceException.
        /// </summary>
        public DemandaSemanal(DemandaSemanal demandaSemanal)
        {   
            Semana = demandaSemanal.Semana;
            Demanda = demandaSemanal.Demanda;
            Frequencia = demandaSemanal.Frequencia;
            FrequenciaPerdida = demandaSemanal.FrequenciaPerdida;
            Icc = demandaSemanal.Icc;
            Scc = demandaSemanal.Scc;
            Ssd = demandaSemanal.Ssd;
            MediaMensal = demandaSemanal.MediaMensal;
            Incorporado = demandaSemanal.Incorporado;
        }
    }
}
