/*
 * Records the header of an imported, already-authorized NF-e as a billing movement.
 * GravarCapaNotaFiscal gathers the user's cash register, modality, department, fiscal-book model
 * and exempt/other tax totals through the injected modules. MontarCapaNotaFiscal then copies the
 * XML totals and the authorization protocol into a FatMovimentoCapaDadosModel, and
 * ExtrairReferenciaNota links return notes to their original. FinalizarGravacaoCapaNotaFiscal
 * writes the record inside the caller's transaction. Every lookup is keyed on the shared _empresa,
 * _revenda and _usuario. Those fields must be set, by the first constructor or by
 * CarregaParametros, before GravarCapaNotaFiscal is called.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Fulfillment;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Faturamento.Modulo;
using MelveLin.Modulo.Faturamento;
using MelveLin.Faturamento.Models.Belrorix.procNFe;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using MelveLin.ExceptionManager;

namespace MelveLin.Application.NotaFiscal
{
    public class FatImportarCapaNotaFiscal : BaseModulo
    {
        /// <summary>
        /// Company, branch and user identifiers shared by every lookup and copied into the built
        /// header; they are not readonly, so CarregaParametros can replace them after construction.
        /// </summary>
        int _empresa;
        int _revenda;
        int _usuario;
        private readonly UsuariosModulo moduloUsuario;
        private readonly FatMovimentoCapaModulo moduloMovimentoCapa;
        private readonly FatViaTransporte moduloViaTransporte;
        private readonly FatVendedorModulo moduloVendedor;
        private readonly FatModeloNfUsofiscalModulo moduloNfUsofiscal;
        private readonly PecParametroModulo moduloPecas;

        /// <summary>
        /// Builds every module with its parameterless constructor and takes the identifiers up
        /// front, so the instance is ready for GravarCapaNotaFiscal at once.
        /// </summary>
        public FatImportarCapaNotaFiscal(int empresa, int revenda, int usuario)
        {
            _empresa = empresa;
            _revenda = revenda;
            _usuario = usuario;
            moduloUsuario = new UsuariosModulo();
            moduloMovimentoCapa = new FatMovimentoCapaModulo();
            moduloViaTransporte = new FatViaTransporte();
            moduloVendedor = new FatVendedorModulo();
            moduloNfUsofiscal = new FatModeloNfUsofiscalModulo();
            moduloPecas = new PecParametroModulo();
        }

        /// <summary>
        /// Shares the given context with most modules but does not set the identifiers, which stay
        /// 0 until CarregaParametros is called.
        /// </summary>
        public FatImportarCapaNotaFiscal(IMelveLinDbContext dbContext) : base(dbContext) 
        {
            moduloUsuario = new UsuariosModulo(dbContext);
            moduloMovimentoCapa = new FatMovimentoCapaModulo(dbContext);
            moduloViaTransporte = new FatViaTransporte();
            moduloVendedor = new FatVendedorModulo(dbContext);
            moduloNfUsofiscal = new FatModeloNfUsofiscalModulo(dbContext);
            moduloPecas = new PecParametroModulo(dbContext);
        }

        /// <summary>
        /// Sets the identifiers after the context-based constructor; it must run before
        /// GravarCapaNotaFiscal, or every query and the saved record use 0.
        /// </summary>
        public void CarregaParametros(int empresa, int revenda, int usuario) 
        {
            _empresa = empresa;
            _revenda = revenda;
            _usuario = usuario;
        }

        /// <summary>
        /// Runs the lookups first, then builds the header, then persists it; returns the built
        /// model on success or null when the write reports anything else. Any exception from a
        /// lookup, a parse or the return-note checks propagates before anything is written.
        /// </summary>
        public FatMovimentoCapaDadosModel GravarCapaNotaFiscal(TNfeProc notaFiscal, CapaNotaFiscalFulfillmentRequest registroCapaNotaFiscal, IDbTransaction transacao)
        {
            var caixa = moduloUsuario.BuscaCaixaUsuarioRevenda(_empresa, _revenda, _usuario);
            var modalidade = DeterminarModalidadeNotaFiscal(registroCapaNotaFiscal.TipoTransacao);
            var departamento = moduloVendedor.ObterDepartamento(_empresa, _revenda, _usuario, null);
            var modeloNFLivroFiscal = moduloNfUsofiscal.ObterDadosDoModeloNFLicroFiscal(ObterCodigoModelo(notaFiscal));
            // The note number is converted to long and the counter is passed as 0, the same
            // counter value the built header gets.
            TotalImpostosNotaFiscalModel totalImpostos = moduloMovimentoCapa.ConfereTotalIsentoOutros(_empresa, _revenda,(long)notaFiscal.NFe.infNFe.ide.nNF.ToLong(), notaFiscal.NFe.infNFe.ide.serie, registroCapaNotaFiscal.TipoTransacao, 0);
            var capa = MontarCapaNotaFiscal(notaFiscal, registroCapaNotaFiscal, caixa.Value, modalidade, departamento, modeloNFLivroFiscal, totalImpostos);
            return FinalizarGravacaoCapaNotaFiscal(capa, transacao);
        }

        /// <summary>
        /// Picks the header modality by priority: 'D' when the modality lookup for the transaction
        /// type returns "S", else 'A' when the type is the configured fulfillment NF code ("NFF"),
        /// else 'L'. For example, a type mapped to "REM" with a non-"S" modality gives 'L'.
        /// </summary>
        private char DeterminarModalidadeNotaFiscal(string tipoTransacao)
        {
            if (moduloMovimentoCapa.BuscaTipoModalidadePorTipoTransacao(tipoTransacao).Equals("S"))
                return 'D';

            if (TipoTransacaoFulfillment(tipoTransacao) == "NFF")
                return 'A';

            return 'L';
        }

        /// <summary>
        /// Maps the protocol status code to the NF-e situation: 'D' for 301, 302 or 303, 'A' for
        /// any other code, including null.
        /// </summary>
        private char DeterminarSituacaoNFe(string codigoStatus)
        {
            if (codigoStatus == "301" || codigoStatus == "302" || codigoStatus == "303")
                return 'D';

            return 'A';
        }
        /// <summary>
        /// Loads the parts parameters for the current company and branch and maps the four
        /// configured fulfillment transaction codes to "DEV", "REM", "NFF" or "RET". A type
        /// matching none yields three spaces. The dictionary is rebuilt on each call, and its
        /// initializer throws if two parameters hold the same code or any of them is null.
        /// </summary>
        public string TipoTransacaoFulfillment(string tipoTransacao)
        {
            PecParametroBaseModel pecParametroBase = new PecParametroBaseModel()
            {
                Empresa = this._empresa,
                Revenda = this._revenda
            };
            PecParametroModel pecParametro = moduloPecas.ObterRegistroPecParametro(pecParametroBase, null);
            string transacao;

            if (new Dictionary<string, string>
            {
                { pecParametro.TipoTransacaoDevfulfill, "DEV" },
                { pecParametro.TipoTransacaoRemfulfill, "REM" },
                { pecParametro.TipoTransacaoNffulfill, "NFF" },
                { pecParametro.TipoTransacaoRetfulfill, "RET" }
            }.TryGetValue(tipoTransacao, out transacao))
            {
                return transacao;
            };
            return "   ";
        }


        /// <summary>
        /// Drops the first four characters of the model enum's name; for example a name of "Item55"
        /// gives "55". A name shorter than four characters makes Substring throw.
        /// </summary>
        private string ObterCodigoModelo(TNfeProc notaFiscal)
        {
            string modelo = notaFiscal.NFe.infNFe.ide.mod.ToString();
            return modelo.Substring(4, modelo.Length - 4);
        }

        private FatMovimentoCapaDadosModel MontarCapaNotaFiscal(TNfeProc notaFiscal, CapaNotaFiscalFulfillmentRequest registroCapaNotaFiscal, int caixa, char modalidade,
                int departamento, ModeloNFLivroFiscalModel modeloNFLivroFiscal, TotalImpostosNotaFiscalModel totalImpostos)
        {
            // The situation decides the movement status on the next line: 'D' gives status 'C',
            // and 'A' gives 'F'.
            var situacaoNFe = DeterminarSituacaoNFe(notaFiscal.protNFe.infProt.cStat);
            var statusMovimentoCapa = situacaoNFe == 'D' ? 'C' : 'F';
            var viaTransporte = moduloViaTransporte.ObterViaTransporte();
            string modelo = notaFiscal.NFe.infNFe.ide.mod.ToString();
            // Same derivation as ObterCodigoModelo, repeated here so the ISSQN branch can test for
            // model "55".
            var codigoModelo = modelo.Substring(4, modelo.Length - 4);
            var subTipoTransacao = moduloMovimentoCapa.ObterSubTipoTransacao(registroCapaNotaFiscal.TipoTransacao);
            // Every total starts at 0, so values the branches below skip are saved as zero rather
            // than null.
            decimal? valBaseIssqn = 0, valIssqnServico = 0, valIss = 0, totNotaFiscalItens = 0, totMercadoria = 0, valBaseIcms = 0, valIcms = 0, baseIcmsFecp = 0, valIcmsFecp = 0, valIsento = 0, valOutros = 0;

            // ISSQN values are read only for models other than "55". For model "55", or when the
            // ISSQN block is absent, they stay zero. decimal.Parse throws on a missing or
            // malformed value here, unlike ParseDecimal.
            if (notaFiscal.NFe.infNFe.total.ISSQNtot != null)
            {
                valIssqnServico = codigoModelo.Equals("55") ? decimal.Zero : decimal.Parse(notaFiscal.NFe.infNFe.total.ISSQNtot.vServ, CultureInfo.InvariantCulture);
                valBaseIssqn = codigoModelo.Equals("55") ? decimal.Zero : decimal.Parse(notaFiscal.NFe.infNFe.total.ISSQNtot.vBC, CultureInfo.InvariantCulture);
                valIss = codigoModelo.Equals("55") ? decimal.Zero : decimal.Parse(notaFiscal.NFe.infNFe.total.ISSQNtot.vISS, CultureInfo.InvariantCulture);
            } else    
                valIssqnServico = decimal.Zero;
            
            // ParseDecimal turns a missing or unparsable ICMS total into 0 instead of failing.
            totMercadoria = ParseDecimal(notaFiscal.NFe.infNFe.total.ICMSTot.vProd);
            totNotaFiscalItens = ParseDecimal(notaFiscal.NFe.infNFe.total.ICMSTot.vNF);
            valBaseIcms = ParseDecimal(notaFiscal.NFe.infNFe.total.ICMSTot.vBC);
            valIcms = ParseDecimal(notaFiscal.NFe.infNFe.total.ICMSTot.vICMS);
            // The FECP/destination-share pair is filled only when the destination ICMS is positive
            // and the transaction subtype is not "D". Its base reuses the note's overall ICMS base
            // vBC.
            if (ParseDecimal(notaFiscal.NFe.infNFe.total.ICMSTot.vICMSUFDest) > decimal.Zero && subTipoTransacao != "D")
            {
                baseIcmsFecp = ParseDecimal(notaFiscal.NFe.infNFe.total.ICMSTot.vBC);
                valIcmsFecp = ParseDecimal(notaFiscal.NFe.infNFe.total.ICMSTot.vICMSUFDest);
            }

            // A null exempt or other-ICMS total from the check done in GravarCapaNotaFiscal is
            // stored as 0.
            valIsento = (decimal?)totalImpostos.ValorIsento ?? decimal.Zero;
            valOutros = (decimal?)totalImpostos.ValorOutros ?? decimal.Zero;


            // Splitting the Id on 'N', 'F' and 'e' and joining removes every one of those letters,
            // so "NFe3519..." becomes "3519..."; the receipt removes 'I' and 'D' the same way.
            // Convert.ToDecimal returns 0 for a null freight, insurance or discount string.
            // ValEncargosFinanceiros is zero with scale 2 (0.00). Cstat, PIS and COFINS use strict
            // parsing, and the processing date is local DateTime.Now.
            var fatmovimentocapa = new FatMovimentoCapaDadosModel
            {
                Empresa = _empresa,
                Revenda = _revenda,
                Caixa = caixa,
                TipoTransacao = registroCapaNotaFiscal.TipoTransacao,
                NumeroNotaFiscal = notaFiscal.NFe.infNFe.ide.nNF.ToInt(),
                SerieNotaFiscal = notaFiscal.NFe.infNFe.ide.serie,
                Contador = 0,
                DtaEntradaSaida = notaFiscal.NFe.infNFe.ide.dhSaiEnt.ToDate(),
                DtaDocumento = notaFiscal.NFe.infNFe.ide.dhEmi.ObterDataAnoMesDia(),
                Modalidade = modalidade,
                Status = statusMovimentoCapa,
                ViaTransporte = viaTransporte,
                Fatoperacao = registroCapaNotaFiscal.OperacaoFaturamento.Operacao,
                Cliente = registroCapaNotaFiscal.IdCliente,
                Departamento = departamento,
                Operacao = registroCapaNotaFiscal.OperacaoGeral.Operacao,
                Usuario = _usuario,
                Cancelar = 'C',
                TotNotaFiscal = totNotaFiscalItens,                
                TotMercadoria = totMercadoria,
                TotServicos = valIssqnServico,
                ValBaseIcms = valBaseIcms,
                TotCustoMedio = registroCapaNotaFiscal.CustoMedioItem,
                ValIcms = valIcms,
                ValBcicmsUfDest = baseIcmsFecp,
                ValIcmsPartilUfDest = valIcmsFecp,
                ValFrete = Convert.ToDecimal(notaFiscal.NFe.infNFe.total?.ICMSTot?.vFrete, CultureInfo.InvariantCulture),
                ValSeguro = Convert.ToDecimal(notaFiscal.NFe.infNFe.total?.ICMSTot?.vSeg, CultureInfo.InvariantCulture),
                ValEncargosFinanceiros = new decimal(0, 0, 0, false, 2),
                Valdesconto = Convert.ToDecimal(notaFiscal.NFe.infNFe.total?.ICMSTot?.vDesc, CultureInfo.InvariantCulture),
                NfIntegracaoEl = 'S',
                NfPendenteFinanceiroEl = 'S',
                NfPendenteContabilEl = 'S',
                NfeChaveAcesso = string.Join("", notaFiscal.NFe.infNFe.Id.Split(new[] { 'N', 'F', 'e' })),
                NfeFormaEnvio = 'N',
                NfeSituacao = situacaoNFe,
                NfeXmotivo = notaFiscal.protNFe.infProt.xMotivo,
                NfeProtocoloEmissao = notaFiscal.protNFe.infProt.nProt,
                NfeReciboSefaz = notaFiscal.protNFe.infProt.Id != null ? string.Join("", notaFiscal.protNFe.infProt.Id.Split(new[] { 'I', 'D' }, StringSplitOptions.RemoveEmptyEntries)) : string.Empty,
                TipoNf = 'E',
                Cstat = int.Parse(notaFiscal.protNFe.infProt.cStat),
                UfCliente = notaFiscal.NFe.infNFe.dest.enderDest.UF.ToString(),
                DtaProcessamento = DateTime.Now,
                ValIsento = valIsento,
                ValOutrosIcms = valOutros,
                ValBaseIss = valBaseIssqn,
                ValIss = valIss,
                BaseInssFunrural = decimal.Zero,
                ValInssFunrural = decimal.Zero,
                BaseRatFunrural = decimal.Zero,
                ValRatFunrural = decimal.Zero,
                BaseSenarFunrural = decimal.Zero,
                ValSenarFunrural = decimal.Zero,
                ValPis = decimal.Parse(notaFiscal.NFe.infNFe.total.ICMSTot.vPIS, CultureInfo.InvariantCulture),
                ValCofins = decimal.Parse(notaFiscal.NFe.infNFe.total.ICMSTot.vCOFINS, CultureInfo.InvariantCulture),
                IntegracaoLivroFiscal = modeloNFLivroFiscal.integracaoLivroFiscal,
                IntegraSpedPisCofins = modeloNFLivroFiscal.integraSpedPisCofins,
                CodModeloNfUsofiscal = modeloNFLivroFiscal.codModeloNfUsofiscal,
                Contato = registroCapaNotaFiscal.IdContato,
                NfeDataHoraRecibo = notaFiscal.protNFe.infProt.dhRecbto.ToDateTime(),
            };
            // Runs after the header is built because it reads TipoTransacao, NumeroNotaFiscal and
            // SerieNotaFiscal. For a return note it overwrites UfCliente and the referential
            // fields.
            ExtrairReferenciaNota(notaFiscal, ref fatmovimentocapa);

            return fatmovimentocapa;
        }

        /// <summary>
        /// Resolves the original note of a return: a reference is read only when finNFe's name is
        /// "Item4" and NFref is present. The method then enforces that the transaction subtype is
        /// "D" and that an authorized note with that key exists. It throws Erro 2818 or Erro 2913
        /// when either rule fails.
        /// </summary>
        private void ExtrairReferenciaNota(TNfeProc notaFiscal, ref FatMovimentoCapaDadosModel fatMovimentoCapa)
        {
            var referenciaNota = string.Empty;
            var modelo = '\0';
            if (notaFiscal.NFe.infNFe.ide.finNFe.ToString().Equals("Item4") && notaFiscal.NFe.infNFe.ide.NFref != null)
            {
                // Each pass overwrites referenciaNota, so with several references only the last
                // one is used.
                foreach (var procReferencia in notaFiscal.NFe.infNFe.ide.NFref)
                {
                    referenciaNota = procReferencia.Item.ToString();
                    modelo = '4';
                }
            }
            // modelo becomes '4' only together with a reference, so this throws whenever a
            // reference was found but the subtype is not "D".
            if (moduloMovimentoCapa.ObterSubTipoTransacao(fatMovimentoCapa.TipoTransacao) != "D" &&
                !string.IsNullOrWhiteSpace(referenciaNota) && modelo == '4')
                throw new BeltaroException(
                    string.Format("[Erro 2818] A NF-e [{0}-{1}] é de devolução mas o tipo da transação [{2}] não é de devolução. Ajustar a informação em [Configuração -> Cadastros -> Parâmetros de Integração BELRORIX] no campo [TIPO_TRANSACAO].",
                        fatMovimentoCapa.NumeroNotaFiscal,
                        fatMovimentoCapa.SerieNotaFiscal, fatMovimentoCapa.TipoTransacao), "", null, 500);

            // The origin lookup is skipped for notes without a reference, leaving their
            // referential fields unset.
            if (!string.IsNullOrWhiteSpace(referenciaNota))
            {
                var referencialNota =
                    moduloMovimentoCapa.VerificarNfeAutorizadaSeExistePelaChave(_empresa, _revenda, referenciaNota)
                    ?? throw new BeltaroException(
                        string.Format("[Erro 2913] NF-e [{0}-{1}] é uma devolução e não foi encontrada a nota de origem, referente a chave [{2}].",
                            fatMovimentoCapa.NumeroNotaFiscal,
                            fatMovimentoCapa.SerieNotaFiscal,
                            referenciaNota), "", null, 500);

                fatMovimentoCapa.NfReferencialNota = referencialNota.NfReferencialNota;
                fatMovimentoCapa.NfReferencialSerie = referencialNota.NfReferencialSerie;
                fatMovimentoCapa.NfReferencialTransacao = referencialNota.NfReferencialTransacao;
                fatMovimentoCapa.NfReferencialContador = referencialNota.NfReferencialContador;
                fatMovimentoCapa.NfeReferencialChaveAcesso = referencialNota.NfReferencialChaveAcesso;
                fatMovimentoCapa.FatoperacaoOriginal = referencialNota.FatOperacao;
                fatMovimentoCapa.EmpresaOrigem = referencialNota.EmpresaOrigem;
                fatMovimentoCapa.RevendaOrigem = referencialNota.RevendaOrigem;
                fatMovimentoCapa.UfCliente = referencialNota.UfCliente;
            }
        }

        /// <summary>
        /// Success depends on the returned message matching the literal exactly; any other text
        /// makes the caller receive null, though the header object itself is unchanged.
        /// </summary>
        private FatMovimentoCapaDadosModel FinalizarGravacaoCapaNotaFiscal(FatMovimentoCapaDadosModel capa, IDbTransaction transacao)
        {
            var result = moduloMovimentoCapa.CriaRegistroFatMovimentoCapa(capa, transacao, false);

            if (!result.Equals("Registro gravado com sucesso"))
                return null;

            return capa;
        }

        /// <summary>
        /// Lenient parse with NumberStyles.Any and the invariant culture: "1234.56" gives 1234.56,
        /// "1,234.56" also gives 1234.56, and null, empty or "abc" give 0.
        /// </summary>
        private decimal ParseDecimal(string input)
        {
            if (decimal.TryParse(input, NumberStyles.Any, CultureInfo.InvariantCulture, out decimal value))
                return value;
            return decimal.Zero;
        }
    }
}
