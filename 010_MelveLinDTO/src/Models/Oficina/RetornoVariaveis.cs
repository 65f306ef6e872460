/*
 * Carries the values behind the screen, as opposed to the on/off states: clients and payers,
 * seller, LANRERIA codes and texts, SG and PDR texts, departments, contact data, totals and
 * settings. RetornaDataSet holds it as RetornoCampos beside ControleCamposVisiveisDataSet, whose
 * flags share several of these name stems. Nullable members stay null when unknown, while plain
 * bool, char and Decimal members default to false, '\0' and 0.
 */
using System;

namespace MelveLin.DTO.Models.Oficina
{
    public class RetornoVariaveis
    {
        public int? Vendedor { get; set; }
        public int? ClienteEmissaoNF { get; set; }
        public int? ClienteFaturamento { get; set; }
        public int? ClienteEmissaoNFServ { get; set; }
        public int? ClienteFaturamentoServ { get; set; }
        public int? CodigoCliente { get; set; }
        public bool Seguradora { get; set; }
        public int? ClienteSeguradora { get; set; }
        /// <summary>
        /// LANRERIALocalInconvCod is a plain char, so an unset code reads as '\0', not null; its
        /// text partner LANRERIALocalInconvDesc is a string.
        /// </summary>
        public char LANRERIALocalInconvCod { get; set; }
        public string ClienteFisJur { get; set; }
        public string Chassi { get; set; }
        public string CodigoMotivoOSFordCam { get; set; }
        /// <summary>
        /// The four payer codes carry the Int, Ext, Gar and Rev suffixes, one per service kind, and
        /// each may be null.
        /// </summary>
        public int? CodigoFontePagadoraInt { get; set; }
        public int? CodigoFontePagadoraExt { get; set; }
        public int? CodigoFontePagadoraGar { get; set; }
        public int? CodigoFontePagadoraRev { get; set; }
        public int? ObservacaoPadrao { get; set; }
        public string LANRERIAModelo { get; set; }
        public string LANRERIAMaoDeObra { get; set; }
        public string LANRERIADescMO { get; set; }
        public string LANRERIALocalInconvDesc { get; set; }
        public string LANRERIAAnomaliaCod { get; set; }
        public string LANRERIAAnomaliaDesc { get; set; }
        public string TituloBotaoCancela { get; set; }
        public string TituloTipoSgPadrao { get; set; }
        public string DescricaoSgPadrao { get; set; }
        public string TextoSgPadrao { get; set; }
        public string TextoSgPadraoExemplo { get; set; }
        public string TextoPDRCode { get; set; }
        public string TextoPDRLocale { get; set; }
        public string DescricaoPDRCode { get; set; }
        public string DepartamentoInterno { get; set; }
        public string DepServicoFranquia { get; set; }
        public string DepPecasFranquia { get; set; }
        /// <summary>
        /// DtaEncerramento is a string while Horario is a DateTime?, so only Horario carries a
        /// typed date.
        /// </summary>
        public string DtaEncerramento { get; set; }
        public string Checklist { get; set; }
        public DateTime? Horario { get; set; }
        public string PessoaContato { get; set; }
        /// <summary>
        /// The DDD and phone numbers are strings here, so leading zeros survive, unlike the numeric
        /// phone fields of OfiFichaClienteAux.
        /// </summary>
        public string Ddd1 { get; set; }
        public string Telefone1 { get; set; }
        public string Ddd2 { get; set; }
        public string Telefone2 { get; set; }
        public string Ddd3 { get; set; }
        public string Telefone3 { get; set; }
        public int? CodigoFormulario { get; set; }
        public Decimal TotalServicos { get; set; }
        public int? TckNivelCombustivel { get; set; }
        public int? RadioMelhorPeriodo { get; set; }
        public int? RadioMelhorTelefone { get; set; }
        public bool InfoMotivoAlteracao { get; set; }
        public char? UtilizaAprovDebitoInterno { get; set; }
        public bool UtilizaXEntry { get; set; }
        public bool ConsideraFormaContato { get; set; }
        /// <summary>
        /// ChkAgregar and ChkDesagregar are independent bools, and nothing here stops both from
        /// being true.
        /// </summary>
        public bool ChkAgregar { get; set; }
        public bool ChkDesagregar { get; set; }
        public string NroCotec { get; set; }
    }
}
