/*
 * Holds one row of a stock search result for a vehicle: where it is held, its model and identity
 * data, its stock counts per situation, day limits named after colours, order and invoice dates,
 * prices and reservation details. Nullable fields stay null when the source had no value, while
 * non-nullable ints and decimals fall back to 0 and chars to the null character. Nothing in the
 * class derives one field from another, so values such as CorGrid, DiasDiferenca and the counts
 * must be set by whoever fills the row.
 */
using System;

namespace MelveLin.DTO.Models.Veiculo
{
    public class ResultadoBuscaEstoqueIntermediario
    {
        /// <summary>
        /// Responsável por verificar a cor do grid com base em estoque do FIB
        /// </summary>
        public string CorGrid { get; set; }
        
        /// <summary>
        /// Responsável por trazer a quantidade de venda do veículo
        /// </summary>
        public int TotalVendas { get; set; }

        /// <summary>
        /// Responsável por trazer a quantidade de dias de diferenca do veiculo.
        /// </summary>
        public int DiasDiferenca { get; set; }

        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string NomeFantasia { get; set; }
        /// <summary>
        /// DtaFatFabrica and DtaVenda can each be null, so a day count between them needs a null
        /// check first.
        /// </summary>
        public DateTime? DtaFatFabrica { get; set; }
        public DateTime? DtaVenda { get; set; }
        /// <summary>
        /// The nota and origin nota Empresa/Revenda pairs are nullable and independent of the
        /// non-nullable Empresa and Revenda above.
        /// </summary>
        public int? EmpresaNota { get; set; }
        public int? RevendaNota { get; set; }
        public int? EmpresaOrigemNota { get; set; }
        public int? RevendaOrigemNota { get; set; }
        public int? RevendaCompromisso { get; set; }
        /// <summary>
        /// EstMedio is a double while the money fields are decimal, so mixing them needs an
        /// explicit conversion.
        /// </summary>
        public double EstMedio { get; set; }
        public string Veiculo { get; set; }
        public int? Quilometragem { get; set; }
        public string Localizacao { get; set; }
        public string DesLocalizacao { get; set; }
        public string Chassi { get; set; }
        public string Modelo { get; set; }
        public string DesModelo { get; set; }
        public char? Edicao { get; set; }
        public char? TempoEstoqueDif { get; set; }
        /// <summary>
        /// Each colour has an Ini/Fim pair of nullable day counts, five pairs in all, and a range
        /// missing either end is null on that side.
        /// </summary>
        public int? QtdDiasIniPreto { get; set; }
        public int? QtdDiasFimPreto { get; set; }
        public int? QtdDiasIniCinza { get; set; }
        public int? QtdDiasFimCinza { get; set; }
        public int? QtdDiasIniVerde { get; set; }
        public int? QtdDiasFimVerde { get; set; }
        public int? QtdDiasIniAzul { get; set; }
        public int? QtdDiasFimAzul { get; set; }
        public int? QtdDiasIniVermelho { get; set; }
        public int? QtdDiasFimVermelho { get; set; }
        public int Familia { get; set; }
        public string Seguimento { get; set; }
        public string Versao { get; set; }
        public string  Pneus { get; set; }
        public string DesFamilia { get; set; }
        public char combustivel { get; set; }
        public string Situacao { get; set; }
        public char NovoUsado { get; set; }
        public int Departamento { get; set; }
        public string Placa { get; set; }
        public string Acabamento { get; set; }
        public int AnoFabricacao { get; set; }
        public int AnoModelo { get; set; }
        public string Pacote { get; set; }
        public string CorCarreta { get; set; }
        /// <summary>
        /// The int counters from Contabil to PlanoMensal are non-nullable and read 0 when the
        /// source gave nothing.
        /// </summary>
        public int Contabil { get; set; }
        public int Transito { get; set; }
        public int Reservado { get; set; }
        public int Negociado { get; set; }
        public int TemProposta { get; set; }
        public int Disponivel { get; set; }
        public int Vendido { get; set; }
        public int Vendadir { get; set; }
        public int Devolucoes { get; set; }
        public int Pedido { get; set; }
        public int PlanoMensal { get; set; }
        public int? Proposta { get; set; }
        public string Cor { get; set; }
        public string DesCor { get; set; }
        public string Opcionais { get; set; }
        public char? VCR { get; set; }
        /// <summary>
        /// ValVenda, Frete, Seguro, Custo and CustoPres are nullable, unlike ValCompra,
        /// ValCustoContabil, Venda, Bonus and PrecoTabela further down, which default to 0.
        /// </summary>
        public decimal? ValVenda { get; set; }
        public decimal? Frete { get; set; }
        public decimal? Seguro { get; set; }
        public decimal? Custo { get; set; }
        public decimal? CustoPres { get; set; }
        public string PedidoFabrica { get; set; }
        public DateTime? DtaProgramada { get; set; }
        public DateTime? DtaProvavel { get; set; }
        public DateTime? DtaFatura { get; set; }
        public int? OrdemPedido { get; set; }
        public string TipoPedido { get; set; }
        public string CorInterna { get; set; }
        public decimal ValCompra { get; set; }
        public decimal ValCustoContabil { get; set; }
        public decimal? PrecoMinimoComercializacao { get; set; }
        public decimal? PrecoConcessionaria { get; set; }
        public string VersaoRenault { get; set; }
        /// <summary>
        /// VeiculoReservado is a non-nullable char flag, kept apart from the nullable
        /// VendedorReserva and DtaFimReserva.
        /// </summary>
        public char VeiculoReservado { get; set; }
        public string VendedorProposta { get; set; }
        public int? VendedorReserva { get; set; }
        public DateTime? DtaFimReserva { get; set; }
        public DateTime? DtaGarantiaUsado { get; set; }
        /// <summary>
        /// ValBonus here and the non-nullable Bonus below are separate properties, and nothing in
        /// the class links them.
        /// </summary>
        public decimal? ValBonus { get; set; }
        public int NumeroPortas { get; set; }
        public string TipoPintura { get; set; }
        public string TipoComercializacao { get; set; }
        public string DesCategoriaVeiculo { get; set; }
        public string Identificacao { get; set; }
        public DateTime? DtaEntrada { get; set; }
        public DateTime? DtaEntradaEstoque { get; set; }
        public decimal Venda { get; set; }
        public decimal Bonus { get; set; }
        public decimal PrecoTabela { get; set; }
        public string NomeVendedor { get; set; }
        public string NomeVendedorReserva { get; set; }
        public int UsuarioReserva { get; set; }
        public string NomeClienteReserva { get; set; }
        public string SitVeic { get; set; }
        public long? NumeroNotaNFEntrada { get; set; }
        public DateTime? DtaDocumentoFabrica { get; set; }
        public string Marca { get; set; }
        public string NomeMarca { get; set; }
        public string VeiObs { get; set; }
        public decimal? ValLiquido { get; set; }
        public decimal? PercTabela { get; set; }
        /// <summary>
        /// DiasEstoqueFisico is a nullable double, separate from the int DiasDiferenca at the top
        /// of the class.
        /// </summary>
        public double? DiasEstoqueFisico { get; set; }
        public string Renavam { get; set; }
        public string TipoVenda { get; set; }
        public int? CategoriaVeiculo { get; set; }
    }
}
