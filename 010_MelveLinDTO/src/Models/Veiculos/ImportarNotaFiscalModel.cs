/*
 * Groups four models. ImportarNotaFiscalModel identifies a fiscal note by Empresa, Revenda,
 * number, series and Contador. ImportarNotaFiscalResult holds a note number, series, Contador,
 * vehicle, client and tax amounts. ValoresVeiculosParaTransacaoModel holds vehicle prices and tax
 * amounts, and ModelTransacaoEscolhida pairs one ListaTransacaoSaidaVeiculos with one set of those
 * values. The System import is needed only for DateTime.
 */
using System;

namespace MelveLin.DTO.Models.Veiculos
{
    public class ImportarNotaFiscalResult
    {
        /// <summary>
        /// Several names and types here match ConfirmarSaidaDeVeiculoModel, such as
        /// ContatoCancelIndevida, VendedorDevol, CheckboxSomaIpiBIcms and AliqIcmsCombPobre, so
        /// those values can be assigned directly.
        /// </summary>
        public long? ContatoCancelIndevida { get; set; }

        public int VendedorDevol { get; set; }

        public long NumeroNotaFiscal { get; set; }

        public string SerieNota { get; set; }

        public int Contador { get; set; }

        public string TipoTransacao { get; set; }

        public string Veiculo { get; set; }

        public int Cliente { get; set; }

        public decimal ValTotal { get; set; }

        public decimal PrecoPublico { get; set; }

        public bool CheckboxSomaIpiBIcms { get; set; }

        /// <summary>
        /// The tax amounts from here on are nullable, while ConfirmarSaidaDeVeiculoModel uses plain
        /// decimals for its amounts, so copying them across needs a fallback such as ?? 0.
        /// </summary>
        public decimal? ValBaseIcms { get; set; }

        public decimal? ValBaseIcmsRetido { get; set; }

        public decimal? ValIcmsRetido { get; set; }

        public decimal? ValorIcms { get; set; }

        public decimal? ValFrete { get; set; }

        public decimal? ValDesconto { get; set; }

        /// <summary>
        /// This is a decimal? here, but a property of the same name in
        /// ValoresVeiculosParaTransacaoModel is a string.
        /// </summary>
        public decimal? IcmsdesoneradoDescontadonota { get; set; }

        public decimal? ValSeguro { get; set; }

        public decimal? ValBaseIpi { get; set; }

        public decimal? BcOperPropria { get; set; }

        public decimal? BasePisRetido { get; set; }

        public decimal? BaseCofinsRetido { get; set; }

        public decimal? ValCofinsRetido { get; set; }

        public decimal? ValorFcpST { get; set; }

        public int? MotivoDesoneracao { get; set; }

        public bool DescontarValorICMSDesoneradoNota { get; set; }

        public string ObservacaoNota { get; set; }

        public double? AliqIcmsCombPobre { get; set; }
    }

    public class ImportarNotaFiscalModel
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        /// <summary>
        /// The number is nullable here but a plain long in ImportarNotaFiscalResult; Contador
        /// likewise is int? here and int there.
        /// </summary>
        public long? NumeroNotaFiscal { get; set; }

        public string SerieNota { get; set; }

        public char NFRefNotaCancelada { get; set; }

        public char AjusteEstorno { get; set; }

        public int Departamento { get; set; }

        public DateTime? DataSaidaNf { get; set; }

        public string TipoTransacao { get; set; }

        public int? Contador { get; set; }

        public int Usuario { get; set; }

        public string SubTipoTransacao { get; set; }

        public string PerguntaConsideraVendedorDaNotaEntrada { get; set; }
    }

    public class ValoresVeiculosParaTransacaoModel
    {
        public int Usuario { get; set; }

        public int CodCliente { get; set; }

        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public string CodVeiculo { get; set; }

        public string PerguntaImportaICMSRetido { get; set; }

        public string PerguntaCalculaICMSRet { get; set; }

        public decimal PrecoReposicao { get; set; }

        public decimal ValOpcionais { get; set; }

        public decimal PrecoPublico { get; set; }

        /// <summary>
        /// A nullable char, so an unset value is distinct from every character value.
        /// </summary>
        public char? SomaIcmsRetido { get; set; }

        public decimal BcOperPropria { get; set; }

        public decimal ValBaseIcmsRetido { get; set; }

        public decimal ValIcmsRetido { get; set; }

        public decimal ValTotal { get; set; }

        public decimal ValFrete { get; set; }

        public decimal ValSeguro { get; set; }

        public decimal ValEncargosFinanceiros { get; set; }

        public decimal ValDesconto { get; set; }

        public decimal ValBaseIpi { get; set; }

        public decimal IcmsDesonerado { get; set; }

        /// <summary>
        /// The reason is non-nullable here but int? in ImportarNotaFiscalResult, so an absent
        /// reason reads as 0 in this model.
        /// </summary>
        public int MotivoDesoneracao { get; set; }

        public string IcmsdesoneradoDescontadonota { get; set; }
    }

    public class ModelTransacaoEscolhida
    {
        /// <summary>
        /// Either part may be null; nothing here requires both to be set.
        /// </summary>
        public ListaTransacaoSaidaVeiculos TransacaoSaidaVeiculos { get; set; }
        public ValoresVeiculosParaTransacaoModel ValoresParaTransacao { get; set; }
    }
}
