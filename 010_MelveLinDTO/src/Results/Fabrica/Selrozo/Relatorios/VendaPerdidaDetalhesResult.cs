/*
 * Detail rows for lost-sale forms. VendaPerdidaDetalhesResult holds one form's number, dates,
 * vehicle, client and seller, plus one text field per reason. Those field names repeat the Qtd
 * counters of VendaPerdidaItemResult without the prefix. VendaPerdidaDetalhesDadosResult adds a
 * Pesquisa text. VendaPerdidaDetalhesComprouOutroVeiculoResult shares several fields by name but
 * not by inheritance, and describes the vehicle bought instead.
 */
using System;

namespace MelveLin.DTO.Results.Fabrica.Selrozo.Relatorios
{
    public class VendaPerdidaDetalhesResult
    {
        public long Ficha { get; set; }
        public DateTime DtaAbertura { get; set; }
        /// <summary>
        /// Nullable, unlike DtaAbertura, so a form without a lost-sale date keeps null here.
        /// </summary>
        public DateTime? DtaVendaPerdida { get; set; }
        public string DesFamilia { get; set; }
        public string DesModelo { get; set; }
        public string ClienteNome { get; set; }
        public string VendedorNome { get; set; }
        public string Preco { get; set; }
        public string ExigenciaSinal { get; set; }
        public string TaxaFinanciamento { get; set; }
        public string AvaliacaoUsado { get; set; }
        public string PrazoEntrega { get; set; }
        public string PosturaConsultor { get; set; }
        public string MomentoFinanceiro { get; set; }
        public string PraticaOutros { get; set; }
        public string Design { get; set; }
        public string Qualidade { get; set; }
        public string Conforto { get; set; }
        public string Equipamentos { get; set; }
        public string EspacoInterno { get; set; }
        public string Desempenho { get; set; }
        public string PortaMalas { get; set; }
        public string Visibilidade { get; set; }
        public string ProdutoOutros { get; set; }
        public string Verbalizacao { get; set; }
        public string Interesse { get; set; }
        public string ProblemaContato { get; set; }
    }

    public class VendaPerdidaDetalhesDadosResult : VendaPerdidaDetalhesResult
    {
        public string Pesquisa { get; set; }
    }

    /// <summary>
    /// Does not inherit from VendaPerdidaDetalhesResult, so a change to a shared field such as
    /// Ficha or Interesse has to be made in both classes.
    /// </summary>
    public class VendaPerdidaDetalhesComprouOutroVeiculoResult
    {
        public long Ficha { get; set; }
        public DateTime DtaAbertura { get; set; }
        public DateTime? DtaVendaPerdida { get; set; }
        public string Interesse { get; set; }
        public string DesFamilia { get; set; }
        public string DesModelo { get; set; }
        public string ClienteNome { get; set; }
        public string VendedorNome { get; set; }
        public string NovoUsado { get; set; }
        public string Marca { get; set; }
        public string Veiculo { get; set; } 
        public string Empresa { get; set; } 
        /// <summary>
        /// A double, so the amount is held as binary floating point rather than decimal.
        /// </summary>
        public double Valor { get; set; }
        public string Verbalizacao { get; set; } 
    }
}
