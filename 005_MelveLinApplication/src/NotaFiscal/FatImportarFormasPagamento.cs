/*
 * Turns the billing data of an NF-e XML document into payment-condition records for one invoice
 * header. ImportarFormaPagamento reads the invoice and installments from the cobr block and picks
 * a condition code from the parts parameters. If no condition record exists yet for the note's
 * number, series, transaction type and counter, it builds one model with the user's cashier and
 * the condition's bank. It then writes one record per installment, or a single record for the note
 * total, inside the caller's transaction. Company, branch and user come from fields that each
 * query and record share.
 */
using MelveLin.DTO.Models.Faturamento.NFE;
using MelveLin.Faturamento.Models.Belrorix.procNFe;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Application.NotaFiscal
{
    public class FatImportarFormasPagamento : BaseModulo
    {
        private readonly FatMovimentoCapaModulo moduloMovimentoCapa;
        private readonly UsuariosModulo moduloUsuario;
        private readonly FatRefCondicaoBancoModulo moduloCondicaoBanco;
        private readonly FatOperacaoCondicaoModulo moduloOperacaoCondicaoPagamento;

        /// <summary>
        /// The dbContext constructor leaves these three at zero, so CarregaParametros must run
        /// before importing through that instance.
        /// </summary>
        private int _empresa { get; set; }
        private int _revenda { get; set; }
        private int _usuario { get; set; }

        public FatImportarFormasPagamento(int empresa, int revenda, int usuario)
        {
            _empresa = empresa;
            _revenda = revenda;
            _usuario = usuario;
            moduloMovimentoCapa = new FatMovimentoCapaModulo();
            moduloUsuario = new UsuariosModulo();
            moduloCondicaoBanco = new FatRefCondicaoBancoModulo();
            moduloOperacaoCondicaoPagamento = new FatOperacaoCondicaoModulo();
        }

        public FatImportarFormasPagamento(IMelveLinDbContext dbContext) : base(dbContext)
        {
            moduloMovimentoCapa = new FatMovimentoCapaModulo(dbContext);
            moduloUsuario = new UsuariosModulo(dbContext);
            moduloCondicaoBanco = new FatRefCondicaoBancoModulo();
            moduloOperacaoCondicaoPagamento = new FatOperacaoCondicaoModulo(dbContext);
        }

        public void CarregaParametros(int empresa, int revenda, int usuario)
        {
            _empresa = empresa;
            _revenda = revenda;
            _usuario = usuario;
        }

        /// <summary>
        /// Returns true without writing when a condition record already exists. Otherwise it
        /// returns the outcome of the writes. Extraction and condition lookup run before the
        /// existence check, so a malformed amount or a missing parameter value throws even when
        /// nothing would be written.
        /// </summary>
        public bool ImportarFormaPagamento(FatMovimentoCapaDadosModel capaNota, TNfeProc notaFiscal, FatOperacaoModel operacaoFaturamento, PecParametroModel parametrosPeca, IDbTransaction transaction)
        {
            var fatura = ExtrairFatura(notaFiscal);
            var listaDeDuplicatas = ExtrairDuplicatas(notaFiscal);
            var condicaoPagamento = DeterminarCondicaoPagamento(capaNota, parametrosPeca);

            // A count of zero or less means the note has no condition record yet.
            if (moduloMovimentoCapa.VerificarSeExisteFatOperacaoCondicao(_empresa, _revenda, capaNota.NumeroNotaFiscal, capaNota.SerieNotaFiscal, capaNota.TipoTransacao, capaNota.Contador) <= 0)
            {
                var caixaUsuario = moduloUsuario.BuscaCaixaUsuarioRevenda(_empresa, _revenda, _usuario);
                // Takes the first bank linked to the condition, or null when the condition has no
                // banks.
                var bancoCondicao = moduloCondicaoBanco.ObterListaBancosByCondicao(_empresa, condicaoPagamento).FirstOrDefault()?.Banco;

                var fatOperacaoCondicaoModel = new FatOperacaoCondicaoModel
                {
                    Empresa = _empresa,
                    Revenda = _revenda,
                    Operacao = operacaoFaturamento.Operacao,
                    Condicao = condicaoPagamento,
                    Caixa = caixaUsuario,
                    Banco = bancoCondicao,
                };

                // ExtrairDuplicatas never returns null. When the XML has any dup entries they
                // replace the single whole-note record.
                if (listaDeDuplicatas != null && listaDeDuplicatas.Any())
                {
                    return ProcessarDuplicatas(listaDeDuplicatas, fatura, capaNota, fatOperacaoCondicaoModel, transaction);
                }
                else
                {
                    return CriarNovaCondicaoPagamento(fatOperacaoCondicaoModel, capaNota, fatura, transaction);
                }
            }

            return true;
        }

        /// <summary>
        /// The same model instance is overwritten for each installment, so only counter, value, due
        /// date and invoice number vary between writes. The loop stops at the first write that
        /// reports nothing saved and returns false. Earlier writes remain in the transaction for
        /// the caller to commit or roll back. Any other returned message counts as success.
        /// </summary>
        private bool ProcessarDuplicatas(List<FatDuplicataNFEModel> listaDeDuplicatas, FatFaturaNFEModel fatura, FatMovimentoCapaDadosModel capaNota, FatOperacaoCondicaoModel fatOperacaoCondicaoModel, IDbTransaction transaction)
        {
            foreach (var duplicata in listaDeDuplicatas)
            {
                fatOperacaoCondicaoModel.Contador = duplicata.NroDuplicata.ToInt();
                fatOperacaoCondicaoModel.ValOperacaoCondicao = duplicata.ValorDuplicata;
                fatOperacaoCondicaoModel.DtaVenctoEL = duplicata.DataVencimento;
                fatOperacaoCondicaoModel.NroFaturaEL = FormatNroFatura(fatura, capaNota);

                if (moduloOperacaoCondicaoPagamento.CriaRegistroFatOperacaoCondicao(fatOperacaoCondicaoModel, transaction).Equals("Nenhum registro foi gravado"))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Used when the XML has no installments. It writes counter 1 with the full note total.
        /// TotNotaFiscal must have a value or .Value throws. Unlike ProcessarDuplicatas, success
        /// here requires the exact success message, and the due date is left as the model had it.
        /// </summary>
        private bool CriarNovaCondicaoPagamento(FatOperacaoCondicaoModel fatOperacaoCondicaoModel, FatMovimentoCapaDadosModel capaNota, FatFaturaNFEModel fatura, IDbTransaction transaction)
        {
            fatOperacaoCondicaoModel.Contador = 1;
            fatOperacaoCondicaoModel.ValOperacaoCondicao = capaNota.TotNotaFiscal.Value;
            fatOperacaoCondicaoModel.NroFaturaEL = FormatNroFatura(fatura, capaNota);
            return moduloOperacaoCondicaoPagamento.CriaRegistroFatOperacaoCondicao(fatOperacaoCondicaoModel, transaction).Equals("Registro gravado com sucesso");
        }

        /// <summary>
        /// Falls back to the note number only when there is no invoice number at all. ExtrairFatura
        /// stores "" when fat exists without nFat, and that empty string is returned as is.
        /// </summary>
        private string FormatNroFatura(FatFaturaNFEModel fatura, FatMovimentoCapaDadosModel capaNota)
        {
            if (fatura?.NroFatura == null)
                return capaNota.NumeroNotaFiscal.ToString();

            // Keeps the first 12 characters, so "ABC-000012345-X" (15 characters) becomes
            // "ABC-00001234".
            return fatura.NroFatura.Length > 12
                ? fatura.NroFatura.Substring(0, 12)
                : fatura.NroFatura;
        }



        /// <summary>
        /// Always returns a model. Without a fat group, the number stays null and the three amounts
        /// keep their defaults.
        /// </summary>
        private FatFaturaNFEModel ExtrairFatura(TNfeProc notaFiscal)
        {
            var fatura = new FatFaturaNFEModel();
            var cobr = notaFiscal.NFe.infNFe.cobr;

            if (cobr?.fat != null)
            {
                fatura.NroFatura = cobr.fat.nFat ?? "";
                fatura.ValorOrigem = ConvertToDecimal(cobr.fat.vOrig);
                fatura.ValorDesconto = ConvertToDecimal(cobr.fat.vDesc);
                fatura.ValorLiquido = ConvertToDecimal(cobr.fat.vLiq);
            }
            return fatura;
        }

        /// <summary>
        /// Returns an empty list when cobr or dup is absent. dVenc is read as a year-month-day date
        /// string.
        /// </summary>
        private List<FatDuplicataNFEModel> ExtrairDuplicatas(TNfeProc notaFiscal)
        {
            var listaDeDuplicatas = new List<FatDuplicataNFEModel>();
            var dups = notaFiscal.NFe.infNFe.cobr?.dup;

            if (dups != null)
            {
                foreach (var item in dups)
                {
                    var duplicata = new FatDuplicataNFEModel
                    {
                        NroDuplicata = item.nDup,
                        ValorDuplicata = ConvertToDecimal(item.vDup),
                        DataVencimento = item.dVenc.ObterDataAnoMesDia()
                    };
                    listaDeDuplicatas.Add(duplicata);
                }
            }

            return listaDeDuplicatas;
        }

        /// <summary>
        /// Builds payment-method models, including card details, from each detPag entry. An empty
        /// list results when pag or detPag is missing.
        /// </summary>
        private List<FatPagamentoNFEModel> ExtrairPagamentos(TNfeProc notaFiscal)
        {
            var listaDePagamentos = new List<FatPagamentoNFEModel>();
            var detPag = notaFiscal.NFe.infNFe.pag?.detPag;

            if (detPag != null)
            {
                foreach (var d in detPag)
                {
                    var grupoCartao = ExtrairInformacoesCartao(d);
                    var modelPagamento = new FatPagamentoNFEModel
                    {
                        TipoPagamento = d.tPag,
                        ValorPagamento = ConvertToDecimal(d.vPag),
                        IndentificadorPagamento = d.indPag.ToString().Equals("Item0") ? '0' : '1',
                        DescricaoPagamento = d.xPag,
                        GrupoCartao = grupoCartao
                    };

                    listaDePagamentos.Add(modelPagamento);
                }
            }
            return listaDePagamentos;
        }

        /// <summary>
        /// Returns an empty card model when the payment has no card group, so GrupoCartao is never
        /// null.
        /// </summary>
        private FatCartaoNFEModel ExtrairInformacoesCartao(MelveLin.Faturamento.Models.Belrorix.procNFe.TNFeInfNFePagDetPag detPag)
        {
            var fatCartaoNFEModel = new FatCartaoNFEModel();

            if (detPag.card != null)
            {
                // An enum member named "Item1" maps to '1', and every other tpIntegra value maps
                // to '2'.
                fatCartaoNFEModel.TipoIntegracaoPagamento = detPag.card.tpIntegra.ToString().Equals("Item1") ? '1' : '2';
                fatCartaoNFEModel.AutorizaoCartao = detPag.card.cAut;
                fatCartaoNFEModel.Cnpj = detPag.card.CNPJ;
                fatCartaoNFEModel.TipoBandeira = detPag.card.tBand;
            }
            return fatCartaoNFEModel;
        }

        /// <summary>
        /// With fulfillment on ("S"), a fulfillment sale or return transaction gets its own
        /// condition, and other transactions get the general fulfillment condition. Any other flag
        /// value uses CondicaoPgtoLinxio. Whichever nullable parameter is chosen must have a value,
        /// or .Value throws.
        /// </summary>
        private int DeterminarCondicaoPagamento(FatMovimentoCapaDadosModel capaNota, PecParametroModel parametrosPeca)
        {
            if (parametrosPeca.UtilizaFulfillment == "S")
            {
                if (capaNota.TipoTransacao == parametrosPeca.TipoTransacaoNffulfill)
                {
                    return parametrosPeca.CondicaoPgtoVendaFulfill.Value;
                }
                else if (capaNota.TipoTransacao == parametrosPeca.TipoTransacaoDevfulfill)
                {
                    return parametrosPeca.CondicaoPgtoDevolFulfill.Value;
                }
                return parametrosPeca.CondicaoPgtoFulfill.Value;
            }
            return parametrosPeca.CondicaoPgtoLinxio.Value;
        }

        /// <summary>
        /// Parses with the invariant culture because XML amounts use a dot separator. "1500.75"
        /// becomes 1500.75, and null or blank becomes 0. A malformed string throws instead of
        /// defaulting.
        /// </summary>
        private decimal ConvertToDecimal(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return decimal.Zero;
            }
            return decimal.Parse(value, CultureInfo.InvariantCulture);
        }
    }
}
