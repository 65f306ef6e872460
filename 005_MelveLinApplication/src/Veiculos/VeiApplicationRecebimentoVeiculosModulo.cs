/*
 * Checks whether a referenced invoice already exists for a vehicle receipt. When it does and the
 * request is an adjustment or reversal, it asks the user to confirm and then imports the invoice's
 * tax totals and vehicles into a result. The import path runs in order: validation, the SEFAZ
 * reversal check, header fields, per-row totals and vehicle entries, and then loading each
 * vehicle. Loading each vehicle ends with CamposVeicValidos, which builds a UNION query listing
 * every code the company has not registered and throws if any are found. The confirmation is a
 * round trip: an exception carries the question, and the caller calls again with the answer.
 */
using MelveLin.Application.Pecas;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Drabetix.Modulo;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo.Modulo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Application.Veiculos
{
    public partial class VeiApplicationRecebimentoVeiculosModulo : Infra.Modulos.BaseModulo
    {
        /// <summary>
        /// Returns only the NfComplementar flag. The imported data is built inside
        /// ImportaNotaAjusteEstorno and is not copied into this result here.
        /// </summary>
        public ValidaNotaFiscalReferenciadaResult ValidaNotaFiscalReferenciada(VerificaNotaFiscalComplementarrequest request)
        {
            var versao = new ValidaNotaFiscalReferenciadaResult();

            var modulo = new AtendimentoBalcaoModulo();
            var notaComplementar = modulo.GetNotaFiscalExistente(request.InfoNotaFiscal, true);

            // The operation is looked up only when transaction, CFO code and taxation are all
            // present. Otherwise InfoOperacao stays as the caller sent it, possibly null, and is
            // passed on as it is.
            if (request.TransacaoOperacao != null && request.CodigoCfoOperacao != null && request.TributacaoOperacao != null)
            {
                request.InfoOperacao = new FatRefCodigoFiscalModulo().RetornaOperacaoRecebimentoVeiculo(request.Empresa, request.Revenda, request.TransacaoOperacao, request.CodigoCfoOperacao.ToInt32OrDefault(), request.TributacaoOperacao.ToInt32OrDefault());
            }

            // Whether the invoice exists is decided by an exact match on the message text. Any
            // other wording counts as not found and sets NfComplementar to false.
            if (notaComplementar.Mensagem == "Nota fiscal encontrada")
            {
                versao.NfComplementar = true;
                if (request.AjusteEstorno)
                {
                    // On the first call the answer is empty, so the yes/no dialog is thrown inside
                    // the exception. The caller then sends the request again with
                    // PerguntaImportarNota filled in. Any answer other than "S" skips the import
                    // but still returns NfComplementar true.
                    if (string.IsNullOrEmpty(request.PerguntaImportarNota))
                    {
                        var msgImportar = ConfiguracoesComunsDeDialogo.PerguntaSimNao("Importar os dados desta nota?");
                        throw new BeltaroException("Operação necessita de confirmação", "", null, 208, "", msgImportar);
                    }

                    if (request.PerguntaImportarNota == "S")
                    {
                        // ajusteEstorno is passed as true, so an invoice already reversed at SEFAZ
                        // is rejected with an exception instead of being imported.
                        ImportaNotaAjusteEstorno(request.InfoOperacao, versao, request.Empresa, request.Revenda, notaComplementar.DadosNotaFiscal.NumeroNotaFiscal, notaComplementar.DadosNotaFiscal.SerieNotaFiscal, notaComplementar.DadosNotaFiscal.TipoTransacao, notaComplementar.DadosNotaFiscal.Contador, true, request.NfRefNotaCancel, request.PerguntaConfirmacaoSituacao);
                    }
                }
            }
            else
            {
                versao.NfComplementar = false;
            }

            return versao;
        }

        /// <summary>
        /// Fills a local result from the referenced invoice. A null invoice info or a null movement
        /// list ends the method quietly, without an error.
        /// </summary>
        public void ImportaNotaAjusteEstorno(OperacaoRecebimentoVeiculoModel infoOperacao, ValidaNotaFiscalReferenciadaResult model, int empresa, int revenda, long? refNumero, string refSerie, string refTransacao, int? refContador, bool ajusteEstorno, bool nfRefNotaCancel, string perguntaConfirmacaoSituacao)
        {
            var retorno = new ImportaNotaAjusteEstornoRecebimentoVeiculosResult();

            // This must run before the .Value reads below, which would throw on a null number or
            // counter.
            ValidarNumeroReferenciaEContador(refNumero, refContador);

            var infoNotaFiscal = RetornaInformacoesNotaFiscal(empresa, revenda, refNumero.Value, refSerie, refTransacao, refContador.Value, ajusteEstorno);

            if (infoNotaFiscal != null)
            {
                PreencherResultadoComInformacoesNotaFiscal(retorno, infoNotaFiscal);
                var fatMovimentoVeiculoNotas = ObterMovimentoVeiculoPelaNota(empresa, revenda, refNumero.Value, refSerie, infoNotaFiscal.Contador, infoNotaFiscal.TipoTransacao);

                if (fatMovimentoVeiculoNotas != null)
                {
                    // Each movement row overwrites the same totals on the result, so with several
                    // rows the last row's values remain. Each row also appends a vehicle entry,
                    // taking the vehicle code and chassis from the invoice header.
                    foreach (var fatMovimentoVeiculoNota in fatMovimentoVeiculoNotas)
                    {
                        PreencherResultadoComMovimentoVeiculo(retorno, fatMovimentoVeiculoNota, infoNotaFiscal);
                        var dadosVeiculos = new VeiculosNota();
                        dadosVeiculos.Veiculo = infoNotaFiscal.Veiculo;
                        dadosVeiculos.ChassiVeiculo = infoNotaFiscal.Chassi;
                        retorno.VeiculosNaNota.Add(dadosVeiculos);
                    }

                    // Runs once after all rows are read. It works on the VeiculosNaNota list built
                    // above.
                    CarregarVeiculosDaNotaDeImportacao(infoOperacao, retorno, empresa, revenda, nfRefNotaCancel, perguntaConfirmacaoSituacao);
                }
            }
        }

        /// <summary>
        /// Copies one movement row's values onto the result. Purchase value excludes optionals: a
        /// total of 100000 with 5000 in optionals gives ValCompra 95000.
        /// </summary>
        private void PreencherResultadoComMovimentoVeiculo(ImportaNotaAjusteEstornoRecebimentoVeiculosResult result, FatMovimentoVeiculoModel fatMovimentoVeiculoNota, FatMovimentoCapaDadosModel infoNotaFiscal)
        {
            result.ValCompra = (fatMovimentoVeiculoNota.ValTotal - fatMovimentoVeiculoNota.ValOpcionais);
            result.ValorDesconto = fatMovimentoVeiculoNota.ValDesconto;
            result.EncFinanceiros = fatMovimentoVeiculoNota.ValEncargosFinanceiros;
            result.ValorFrete = fatMovimentoVeiculoNota.ValFrete;
            result.ValorSeguro = fatMovimentoVeiculoNota.ValSeguro;
            result.ValICMSDesonerado = fatMovimentoVeiculoNota.IcmsDesonerado;
            result.BaseIpi = fatMovimentoVeiculoNota.ValBaseIpi;
            result.ValorIpi = fatMovimentoVeiculoNota.ValIpi;
            result.BaseIcms = fatMovimentoVeiculoNota.ValBaseIcms;
            // The ICMS rate is nullable, and .Value throws InvalidOperationException when it is
            // null.
            result.PercIcms = (decimal)fatMovimentoVeiculoNota.AliquotaIcms.Value;
            result.ValorIcms = fatMovimentoVeiculoNota.ValIcms;
            result.BaseIcmsRetido = fatMovimentoVeiculoNota.ValBaseIcmsRetido;
            result.ValorIcmsRetido = fatMovimentoVeiculoNota.ValIcmsRetido;
            result.BaseIcmsRetidoARecolher = fatMovimentoVeiculoNota.BaseIcmsretArecolher;
            result.ValorIcmsRetidoARecolher = fatMovimentoVeiculoNota.ValorIcmsretArecolher;
            result.BCOperProp = fatMovimentoVeiculoNota.BcOperPropria;
            result.BasePis = fatMovimentoVeiculoNota.ValBasePisSubtributaria;
            result.ValorPis = fatMovimentoVeiculoNota.ValPisSubtributaria;
            result.BaseCofins = fatMovimentoVeiculoNota.ValBaseCofinsSubtributaria;
            result.ValorCofins = fatMovimentoVeiculoNota.ValCofinsSubtributaria;
            // Only the character 'S' sets the flag; any other value, including blank, gives false.
            result.SomarPisCofins = (infoNotaFiscal.SomaPisCofins == 'S');

            // A motive of zero or less is stored as null rather than as the number.
            if (infoNotaFiscal.MotivoDesoneracao > 0)
            {
                result.MotivoICMSDesonerado = infoNotaFiscal.MotivoDesoneracao;
            }
            else
            {
                result.MotivoICMSDesonerado = null;
            }
        }

        /// <summary>
        /// Entry and document dates take the current local time, not the invoice's dates. The
        /// access key, modality and used PIS/COFINS bases are reset to empty or zero.
        /// </summary>
        private void PreencherResultadoComInformacoesNotaFiscal(ImportaNotaAjusteEstornoRecebimentoVeiculosResult result, FatMovimentoCapaDadosModel infoNotaFiscal)
        {
            result.DtaEntrada = DateTime.Now;
            result.DataDocumento = DateTime.Now;
            result.UtilizouImportacao = true;
            result.Fornecedor = infoNotaFiscal.Cliente;
            result.BaseCofinsUsado = 0;
            result.BasePisUsado = 0;
            result.ViaTransporte = infoNotaFiscal.ViaTransporte;
            result.ModeloNf = infoNotaFiscal.CodModeloNfUsofiscal;
            result.ChaveAcesso = "";
            result.Modalidade = 0;
            result.NomeArqDanf = infoNotaFiscal.NomeArqDanfe;
            // Same 'S'-only rule as the PIS/COFINS flag.
            result.DescontarValorICMSDesoneradoNota = (infoNotaFiscal.IcmsdesoneradoDescontadonota == 'S');
        }

        private List<FatMovimentoVeiculoModel> ObterMovimentoVeiculoPelaNota(int empresa, int revenda, long refNumero, string refSerie, int contador, string tipoTransacao)
        {
            return new FatMovimentoVeiculoModulo().ObterFatMovimentoVeiculoPelaNota(empresa, revenda, refNumero, refSerie, contador, tipoTransacao);
        }

        /// <summary>
        /// Throws when either the invoice number or the counter is null.
        /// </summary>
        private void ValidarNumeroReferenciaEContador(long? refNumero, int? refContador)
        {
            if (refNumero == null || refContador == null)
            {
                throw new BeltaroException("Número da nota fiscal e contador não podem ser nulos.");
            }
        }

        /// <summary>
        /// The SEFAZ reversal check runs first. With ajusteEstorno false, a reversal found is
        /// ignored and the invoice info is still returned.
        /// </summary>
        private RetornaInfoDeNotaFiscalSaidaModel RetornaInformacoesNotaFiscal(int empresa, int revenda, long refNumero, string refSerie, string refTransacao, int refContador, bool ajusteEstorno)
        {
            var modulo = new FatMovimentoCapaModulo();
            var refNfEstornada = modulo.RetornaNotaEstornadaNaSefaz(empresa, revenda, refNumero, refSerie, refTransacao, refContador);

            if (refNfEstornada != null)
            {
                // The message shows the reversing invoice's number, series, transaction and date
                // formatted as dd/MM/yyyy.
                if (ajusteEstorno)
                    throw new BeltaroException(string.Format("Atenção! Nota Fiscal informada já foi estornada no SEFAZ pela N.F. nro.: [{0}] de Série: [{1}] Tipo de Transação: [{2}] do Dia: [{3}] !", refNfEstornada.NumeroNotaFiscal, refNfEstornada.SerieNotaFiscal, refNfEstornada.TipoTransacao, refNfEstornada.DtaEntradaSaida.ToString("dd/MM/yyyy")));
            }

            return modulo.RetornaInfoDeNotaFiscalSaida(empresa, revenda, refNumero, refSerie, refTransacao, refContador);
        }

        /// <summary>
        /// Each UNION branch yields its label when the bound code is missing from the company's
        /// table. A null parameter makes NOT IN evaluate to unknown, so that branch yields nothing.
        /// UNION also removes duplicate labels.
        /// </summary>
        public void CamposVeicValidos(VerificaCamposVeiculos model)
        {
            string UF = GerRevendaModulo.GetUF(model.Empresa, model.Revenda);

            string Sql = @"SELECT CAST('MODELO' AS CHAR(40)) MSG FROM GER_DBVERSAO
                 WHERE :Modelo NOT IN
                 (SELECT MODELO FROM VEI_MODELO WHERE EMPRESA = :Empresa)
                 UNION
                 SELECT CAST('COR' AS CHAR(40)) MSG FROM GER_DBVERSAO
                 WHERE :Cor NOT IN
                 (SELECT COR FROM VEI_COR WHERE EMPRESA = :Empresa)
                 UNION
                 SELECT CAST('FÓRMULA DE CUSTEIO' AS CHAR(40)) MSG FROM GER_DBVERSAO
                 WHERE :Formula NOT IN
                 (SELECT FORMULA FROM VEI_FORMULA_CUSTEIO WHERE EMPRESA = :Empresa)
                 UNION
                 SELECT CAST('CATEGORIA DO VEÍCULO' AS CHAR(40)) MSG FROM GER_DBVERSAO
                 WHERE :Categoria NOT IN
                 (SELECT CATEGORIA_VEICULO FROM VEI_CATEGORIA_VEICULO WHERE EMPRESA = :Empresa)
                 UNION
                 SELECT CAST('CÓDIGO DE TRIBUTAÇÃO DO VEÍCULO' AS CHAR(40)) MSG FROM GER_DBVERSAO
                 WHERE :TributaVeiculo NOT IN
                 (SELECT CODIGO_TRIBUTACAO FROM GER_CODIGO_TRIBUTACAO WHERE EMPRESA = :Empresa)
                 UNION
                 SELECT CAST('CÓDIGO DE TRIBUTAÇÃO DO FRETE' AS CHAR(40)) MSG FROM GER_DBVERSAO
                 WHERE :TributaFrete NOT IN
                 (SELECT CODIGO_TRIBUTACAO FROM GER_CODIGO_TRIBUTACAO WHERE EMPRESA = :Empresa)
                 UNION
                 SELECT CAST('CÓDIGO DE TRIBUTAÇÃO DO SEGURO' AS CHAR(40)) MSG FROM GER_DBVERSAO
                 WHERE :TributaSeguro NOT IN
                 (SELECT CODIGO_TRIBUTACAO FROM GER_CODIGO_TRIBUTACAO WHERE EMPRESA = :Empresa)
                 UNION
                 SELECT CAST('CÓDIGO DE TRIBUTAÇÃO DOS OPCIONAIS' AS CHAR(40)) MSG FROM GER_DBVERSAO
                 WHERE :TributaOpcionais NOT IN
                 (SELECT CODIGO_TRIBUTACAO FROM GER_CODIGO_TRIBUTACAO WHERE EMPRESA = :Empresa)";
            // The package is checked only when one was given; an empty or null package adds no
            // branch.
            if (!string.IsNullOrEmpty(model.Pacote))
            {
                Sql += @" UNION
                 SELECT CAST('CATÁLOGO/PACOTE DE OPCIONAIS' AS CHAR(40)) MSG FROM GER_DBVERSAO
                 WHERE :PAcote NOT IN
                 (SELECT PACOTE FROM VEI_PACOTE WHERE EMPRESA = :Empresa)";
            }
            // This branch has no condition in SQL, so it always adds its label. It is appended
            // only when the resale price is missing and the resale's state is SC.
            if (model.PrecoConcessionaria == null && UF == "SC")
            {
                Sql += @" UNION
                 SELECT CAST('PREÇO REVENDA' AS CHAR(40)) MSG FROM GER_DBVERSAO ";
            }
            // All returned labels are joined into one comma-separated string, for example
            // "MODELO,COR".
            var itens = string.Join(",", DbContext.ObterLista<string>(Sql, model));

            // Any() on the string is true when it has at least one character, meaning at least one
            // label came back.
            if (itens.Any())
            {
                throw new BeltaroException("Nos campos %s devem ser informados códigos que estejam cadastrados nesta empresa.\n\n" + itens.FiltroVirgula());
            }
        }

        /// <summary>
        /// Settings, the Drabetix e-commerce flag and the brand are read once and shared by all
        /// vehicles. A missing flag is treated as 'N'.
        /// </summary>
        public void CarregarVeiculosDaNotaDeImportacao(OperacaoRecebimentoVeiculoModel infoOperacao, ImportaNotaAjusteEstornoRecebimentoVeiculosResult model, int empresa, int revenda, bool nfRefNotaCancel, string perguntaConfirmacaoSituacao)
        {
            // These three lookups run once before the loop. The e-commerce flag becomes a bool per
            // vehicle by comparing it with 'S'.
            var parametrosGerais = new VeiParametroModulo().ObterVeiParametro(empresa, revenda);
            var utilizaEcommerceDrabetix = new NisParametroModulo().UtilizaEcommerce(empresa, revenda) ?? 'N';
            var marcaRevenda = GerMarcaModulo.ObterMarca(empresa, revenda);
            // Steps run in this order for each vehicle, with code validation last. Any exception
            // stops the loop, and vehicles already handled keep the changes made to them.
            foreach (var item in model.VeiculosNaNota)
            {
                ProcessarItemVeiculo(model, item, empresa, (utilizaEcommerceDrabetix == 'S'), marcaRevenda, infoOperacao);
                VerificarConfirmacaoSituacao(nfRefNotaCancel, perguntaConfirmacaoSituacao, item, empresa);
                AdicionarOpcionaisVeiculo(item, empresa);
                AdicionarNecessidadesEspeciaisVeiculo(item);
                AdicionarDespesasVeiculo(item, parametrosGerais, infoOperacao, empresa);
                VerificarColunasModelo(item, revenda, empresa);
            }
        }

        /// <summary>
        /// Looks up the vehicle by company, vehicle code and chassis, and throws if it is not
        /// found. It then applies the four Definir steps in order to the same item.
        /// </summary>
        private void ProcessarItemVeiculo(ImportaNotaAjusteEstornoRecebimentoVeiculosResult model, VeiculosNota item, int empresa, bool utilizaEcommerceDrabetix, string marcaRevenda, OperacaoRecebimentoVeiculoModel infoOperacao)
        {
            var informacoesVeiculoImportado = new VeiVeiculoModulo().ImportaVeiculoParaEstornoNota(empresa, item.Veiculo, item.ChassiVeiculo);

            if (informacoesVeiculoImportado == null)
            {
                throw new BeltaroException("Veículo não cadastrado na empresa/revenda da NF importada.");
            }

            DefinirInformacoesVeiculo(model, item, informacoesVeiculoImportado, infoOperacao, marcaRevenda, empresa);
            DefinirInformacoesAdicionais(item, informacoesVeiculoImportado, marcaRevenda, infoOperacao);
            DefinirInformacoesEcommerce(item, utilizaEcommerceDrabetix, marcaRevenda, empresa);
            DefinirInformacoesReservaVeiculo(item, informacoesVeiculoImportado);
        }

        /// <summary>
        /// Copies the item's codes into the validation model. PrecoRevenda becomes
        /// PrecoConcessionaria, so a missing resale price in SC makes validation fail.
        /// </summary>
        private void VerificarColunasModelo(VeiculosNota item, int revenda, int empresa)
        {
            var veiculo = new VerificaCamposVeiculos()
            {
                Revenda = revenda,
                Empresa = empresa,
                Modelo = item.ModeloVeiculo,
                Cor = item.CorVeiculo,
                Formula = item.FormulaVeiculo,
                Categoria = item.CategoriaVeiculo,
                TributaVeiculo = item.TributaVeiculo,
                TributaFrete = item.TributaFreteVeiculo,
                TributaSeguro = item.TributaSeguroVeiculo,
                TributaOpcionais = item.TributaOpcionaisVeiculo,
                Pacote = item.PacoteVeiculo,
                PrecoConcessionaria = item.PrecoRevenda
            };

            CamposVeicValidos(veiculo);
        }
    }
}
