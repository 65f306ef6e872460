/*
 * Backs the FAT_CLIENTE customer screen. It builds the screen's opening state, deletes a customer
 * together with its linked records, reads and updates transport data, and answers the recap,
 * document and image lookups. InicializaTelaFatCliente reads the CAC parameters and has
 * CriaDadosIni turn user permissions, revenda brand fields and parameter rows into enable and
 * visibility flags. It then has CriaDadosCliente build a blank customer with defaults, and finally
 * overrides the consent defaults when the GER_CADASTRO_RESHOP integration is on. The delete and
 * the transport update run in a DbContext transaction, write a change log inside it, and commit
 * only when rows were affected.
 */
using MelveLin.DTO.Exceptions;
using MelveLin.DTO.Interfaces.CRM;
using MelveLin.DTO.Interfaces.Faturamento;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Faturamento.Enum;
using MelveLin.DTO.Requests.Faturamento;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using System.Text.RegularExpressions;

namespace MelveLin.Faturamento.Modulo
{
    public partial class FatClienteModulo : BaseModulo
    {
        /// <summary>
        /// Deletes a customer by number, together with its linked records, and writes an "E" log
        /// entry. It returns a status message and throws BeltaroException with code 412 on any
        /// failure.
        /// </summary>
        public string ExcluiRegistroFatCliente(int Empresa, int Revenda, int Cliente, IDbTransaction transaction = null)
        {
            // The :Cliente parameter is bound by name from request.Registro below, so the row
            // deleted is the one GetFatCliente loaded.
            string sql = "DELETE FROM FAT_CLIENTE WHERE CLIENTE = :Cliente";

            // A caller-supplied transaction is used as is. Either way this method commits it or
            // rolls it back itself, so the caller's transaction ends here.
            transaction ??= DbContext.BeginTrasaction();

            try
            {
                var request = new FatClienteRequestModel
                {
                    Empresa = Empresa,
                    Revenda = Revenda,
                    Registro = GetFatCliente(Cliente, transaction)
                };

                // This throw sits inside the try, so the catch below rolls back and replaces this
                // message with the generic 2229 one; both carry code 412.
                if (request.Registro == null)
                {
                    throw new BeltaroException("Não foi possível localizar o cliente informado.", null, 412);
                }

                // Linked records are removed before the customer row, in the same transaction, so
                // a later failure undoes them too.
                RemoveCadastrosVinc(request, transaction);

                int rows = DbContext.Execute(sql, request.Registro, transaction);
                // Zero deleted rows skips the log and rolls back everything, including the linked
                // removals done above.
                if (rows > 0)
                {
                    // The log is written before the commit, so it is part of the same transaction
                    // and is undone by any rollback.
                    GravaLogFatCliente(request.Registro, request, "E", transaction);
                    DbContext.CommitTransaction(transaction);
                    return $"{rows} registro(s) excluído(s) com sucesso";
                }

                DbContext.RollbackTransaction(transaction);
                return "Nenhum registro foi excluído.";
            }
            catch
            {
                // Any exception ends here, whether from the lookup, the linked removals, the
                // delete or the log. The work is undone and the original exception is not passed
                // on.
                DbContext.RollbackTransaction(transaction);

                throw new BeltaroException("[Erro 2229] Cliente não pode ser excluído por questões técnicas e Fiscais pois existem movimentações de Notas e Financeiro.", null, 412);
            }
        }

        /// <summary>
        /// Gets the next CLIENTE number for FAT_CLIENTE from FuncoesGerais.BuscaProximoNumero,
        /// scoped by the empresa and revenda arguments; the numbering rule lives in that helper.
        /// </summary>
        private int NovoNumeroCliente(int empresa, int revenda)
        {
            return FuncoesGerais.BuscaProximoNumero(
                    empresa,
                    revenda,
                    "FAT_CLIENTE",
                    "CLIENTE"
                );
        }

        /// <summary>
        /// Builds the screen flags from user function permissions, the revenda's brand fields, and
        /// parameter rows from CAC, the empresa and brand-specific tables.
        /// UsuarioGrupoAdministradores is true when the user's GER_USUARIO GRUPO is 0. Flags that
        /// depend on other flags are set after the initializer, because the initializer cannot read
        /// retorno while it is still being built.
        /// </summary>
        private InicializaTelaFatClienteModel CriaDadosIni(FatClienteUsuarioModel request, CacParametroCompletoModel cacParametro)
        {
            // The empresa record supplies only the integration flag read for UsaIntegracaoSap.
            var gerEmpresa = new GerEmpresaModulo().ObterRegistroGerEmpresa(request.Empresa);
            // Marca, TipoMarca, RevendaMontadora and IntegracaoTurfview are read from this
            // instance. Because the brand test comes first in each && below, the VWB_, NIS_ and
            // HON_PARAMETRO queries run only for revendas of the matching brand.
            var gerRevenda = new GerRevendaModulo(request.Empresa, request.Revenda);

            // Marca and TipoMarca are compared with case-sensitive Equals and are not
            // null-guarded, unlike RevendaMontadora. The Regex checks for Citroen/Tordavik and
            // HA[RD] are the only case-insensitive comparisons and have a one-second timeout.
            var retorno = new InicializaTelaFatClienteModel
            {
                //Edits
                EdtAceitaContatadoHabilita = FuncoesGerais.PermissaoFuncao(request.Usuario, FuncaoBeltaro.ClienteAceitarContato),
                CbxIndicativoCprbReinfHabilita = FuncoesGerais.PermissaoFuncao(request.Usuario, FuncaoBeltaro.AlterarIndCPRBRetReinf),
                BtnReferenciasHabilita = FuncoesGerais.PermissaoFuncao(request.Usuario, FuncaoBeltaro.Referencias),
                TabContatoVisivel = FuncoesGerais.PermissaoFuncao(request.Usuario, FuncaoBeltaro.Contato),
                BtnAlertaHabilita = gerRevenda.Marca.Equals("RENNOTIA"),
                BtnOrigemHabilita = false,
                BtnSociosHabilita = false,
                EdtRecebeEmailHabilita = true,
                EdtRecebeMaladiretaHabilita = true,
                EdtAceitaSmsHabilita = true,
                EdtAceitaContatoFlychatHabilita = true,
                BtnPagtoHabilita = FuncoesGerais.PermissaoFuncao(request.Usuario, FuncaoBeltaro.TiposPagamento),
                BtnHistoricoHabilita = FuncoesGerais.PermissaoFuncao(request.Usuario, FuncaoBeltaro.Historico),
                BtnBensHabilita = FuncoesGerais.PermissaoFuncao(request.Usuario, FuncaoBeltaro.Bens),
                BtnPessoasContatoHabilita = FuncoesGerais.PermissaoFuncao(request.Usuario, FuncaoBeltaro.PessoasdeContato),
                BtnSegmentosHabilita = FuncoesGerais.PermissaoFuncao(request.Usuario, FuncaoBeltaro.Segmentacao),
                BtnLogAcessosHabilita = FuncoesGerais.PermissaoMenu(18410, request.Empresa, request.Revenda, request.Usuario),
                BtnMotivoListaNegraHabilita = FuncoesGerais.PermissaoFuncao(request.Usuario, FuncaoBeltaro.ListaTelemarketingMotivoIncluirAlterar),
                BtnDownloadHabilita = FuncoesGerais.PermissaoFuncao(request.Usuario, FuncaoBeltaro.DownloadApurarIndicador),
                BtnLogLgpdHabilita = FuncoesGerais.PermissaoFuncao(request.Usuario, FuncaoBeltaro.LGPDAcessarLog),
                BtnAnonimizacaoHabilita = FuncoesGerais.PermissaoFuncao(request.Usuario, FuncaoBeltaro.AnonimizacaoCliente),
                BtnBancosHabilita = FuncoesGerais.PermissaoFuncao(request.Usuario, FuncaoBeltaro.DadosBancarios),
                EdtTipocliHabilita = FuncoesGerais.PermissaoFuncao(request.Usuario, FuncaoBeltaro.Bancos),
                EdtSituacaoCreditoHabilita = FuncoesGerais.PermissaoFuncao(request.Usuario, FuncaoBeltaro.MudarSituacaoCredito),
                EdtConceitoHabilita = FuncoesGerais.PermissaoFuncao(request.Usuario, FuncaoBeltaro.MudarConceito),
                EdtBloqueioCreditoHabilita = FuncoesGerais.PermissaoFuncao(request.Usuario, FuncaoBeltaro.LiberarBloqueioCredito),
                EdtPctDescontoHabilita = FuncoesGerais.PermissaoFuncao(request.Usuario, FuncaoBeltaro.AlterarPercentualDesconto),
                EdtFisjurHabilita = FuncoesGerais.PermissaoFuncao(request.Usuario, FuncaoBeltaro.AlterarCFJClienteFornecedorEComplemento),
                EdtCobraTaxaHabilita = FuncoesGerais.PermissaoFuncao(request.Usuario, FuncaoBeltaro.ClienteCobrarTaxa),
                EdtNotaSomenteXmlHabilita = FuncoesGerais.PermissaoFuncao(request.Usuario, FuncaoBeltaro.EmitirNotaSomenteEmFormatoXML),
                EdtAceitaAlteracaoXmlHabilita = FuncoesGerais.PermissaoFuncao(request.Usuario, FuncaoBeltaro.AceitaAlteracaoDadosXmlCliente),
                EdtIsentarIssHabilita = FuncoesGerais.PermissaoFuncao(request.Usuario, FuncaoBeltaro.EdtClienteIssPisCofinsCsll),
                Label162Habilita = FuncoesGerais.PermissaoFuncao(request.Usuario, FuncaoBeltaro.EdtPrecogarantiaPecas),
                Label193Habilitado = FuncoesGerais.PermissaoFuncao(request.Usuario, FuncaoBeltaro.AlterarFrotaTrocaETamanho),
                EdtCliforInativoHabilita = FuncoesGerais.PermissaoFuncao(request.Usuario, FuncaoBeltaro.AlterarFornecedorAtivoInativo),
                EdtEMailCasaHabilita = FuncoesGerais.PermissaoFuncao(request.Usuario, FuncaoBeltaro.AlterarEmail),
                EdtDddTelefoneHabilita = FuncoesGerais.PermissaoFuncao(request.Usuario, FuncaoBeltaro.AlterarTelefone),
                PnlCreditoVisivel = FuncoesGerais.PermissaoFuncao(request.Usuario, FuncaoBeltaro.AceitaautomaticamenteAplicacaoDeTitulosPelaBaixaManual),


                //Elementos Visuais
                RgInfAdicConcessionariasVisivel = (gerRevenda.RevendaMontadora ?? "").Equals("S"),
                LblCodAriVisivel = gerRevenda.TipoMarca.Equals("P"),
                LblCodigoFordVisivel = gerRevenda.Marca.Equals("FORD"),
                LblCodigoCitroenVisivel = Regex.IsMatch(gerRevenda.Marca, "^(CITR|PEUG)$", RegexOptions.IgnoreCase, TimeSpan.FromSeconds(1)),
                EdtClienteSelrozoVisivel = gerRevenda.Marca.Equals("TOYO"),
                Label80Visivel = Regex.IsMatch(gerRevenda.Marca, "^HA[RD]$", RegexOptions.IgnoreCase, TimeSpan.FromSeconds(1)),
                EdtAceitaSmsVisivel = cacParametro.EnviarMensagemSms.GetValueOrDefault('N').Equals('S'),
                LblhondaVisivel = gerRevenda.Marca.Equals("HOND") && gerRevenda.TipoMarca.Equals("M"),
                ChkClienteFabricanteVisivel = gerRevenda.Marca.Equals("SCA"),
                TsAutoServiceVWVisivel = gerRevenda.Marca.Equals("VW") && string.Equals(DbContext.ExecuteScalar<string>(@" SELECT  API_AUTOSERVICE_ATIVA
                                                                                                                            FROM    VWB_PARAMETRO
                                                                                                                            WHERE   EMPRESA = :Empresa
                                                                                                                            AND     REVENDA = :Revenda", request), "S"),
                TstTurfViewVisivel = gerRevenda.IntegracaoTurfview.Equals("S"),
                ClassClienteEspcial = cacParametro.ClassificaClienteEspecial.GetValueOrDefault('N').Equals('S'),
                UsaPeriodoTroca = cacParametro.UsaPeriodoTroca.GetValueOrDefault('N').Equals('S') && FuncoesGerais.PermissaoFuncao(request.Usuario, FuncaoBeltaro.Peridodotroca),
                UsaIntegracaoSap = gerEmpresa.IntegracaoSap.GetValueOrDefault('N').Equals('S'),
                MarcaUsoDrabetix = gerRevenda.Marca.Equals("NISS") && DbContext.ExecuteScalar<int>(@"   SELECT  UTILIZA_DRABETIX_DI
                                                                                                        FROM    NIS_PARAMETRO
                                                                                                        WHERE   EMPRESA = :Empresa
                                                                                                        AND     REVENDA = :Revenda", request) > 0,
                UtilizaMyLorneren = gerRevenda.Marca.Equals("HOND") && string.Equals(DbContext.ExecuteScalar<string>(@"   SELECT  UTILIZA_MYHONDA
                                                                                                                        FROM    HON_PARAMETRO
                                                                                                                        WHERE   EMPRESA = :Empresa
                                                                                                                        AND     REVENDA = :Revenda", request), "S"),
                UsuarioGrupoAdministradores = DbContext.ExecuteScalar<int>(@"  SELECT  GRUPO
                                                                                FROM    GER_USUARIO
                                                                                WHERE   USUARIO = :Usuario", request).Equals(0),
            };

            // Operações de Lógicas para Componentes
            retorno.EdtCodigosPagtoIrReinfHabilita = retorno.CbxIndicativoCprbReinfHabilita;
            // The Reinf payment-code and service-type edits follow the CPRB/Reinf combo permission
            // rather than having one of their own.
            retorno.EdtTipoServicoReinfHabilita = retorno.CbxIndicativoCprbReinfHabilita;
            // Copies the combined flag, so the button needs both the CAC UsaPeriodoTroca parameter
            // and the Peridodotroca permission.
            retorno.BtnPeriodoTrocaHabilita = retorno.UsaPeriodoTroca;
            // PIX keys share the bank-data permission.
            retorno.BtnChavesPixHabilita = retorno.BtnBancosHabilita;
            // The spouse and dependent buttons, including deleting a dependent, all follow the
            // References permission.
            retorno.BtnConjugeHabilita = retorno.BtnReferenciasHabilita;
            retorno.BtnDependentesHabilita = retorno.BtnReferenciasHabilita;
            retorno.BtnExcluirDependenteHabilita = retorno.BtnReferenciasHabilita;
            // The retained ISSQN percentage and its label follow the ISS/PIS/COFINS/CSLL
            // permission.
            retorno.EdtPctIssqnRetidoHabilita = retorno.EdtIsentarIssHabilita;
            retorno.Label39Habilita = retorno.EdtIsentarIssHabilita;
            // The parts warranty price edit follows the permission already computed for its label.
            retorno.EdtPrecoGarantiaPecasHabilita = retorno.Label162Habilita;
            // The fleet size and exchange fields follow the AlterarFrotaTrocaETamanho permission
            // held on Label193Habilitado.
            retorno.Label192Habilitado = retorno.Label193Habilitado;
            retorno.EdtTrocaFrotaHabilitado = retorno.Label193Habilitado;
            retorno.EdtTamanhoFrotaHabilitado = retorno.Label193Habilitado;
            retorno.EdtSegmentoHabilita = retorno.BtnSegmentosHabilita;
            // The work email follows the same AlterarEmail permission as the home email.
            retorno.EdtEMailTrabalhoHabilita = retorno.EdtEMailCasaHabilita;
            // Every phone, extension, fax and cell field below follows the single AlterarTelefone
            // permission.
            retorno.EdtTelefoneHabilita = retorno.EdtDddTelefoneHabilita;
            retorno.EdtRamalHabilita = retorno.EdtDddTelefoneHabilita;
            retorno.EdtDddFaxHabilita = retorno.EdtDddTelefoneHabilita;
            retorno.EdtFaxHabilita = retorno.EdtDddTelefoneHabilita;
            retorno.EdtRamalFaxHabilita = retorno.EdtDddTelefoneHabilita;
            retorno.EdtPaisCelularHabilita = retorno.EdtDddTelefoneHabilita;
            retorno.EdtDddCelularHabilita = retorno.EdtDddTelefoneHabilita;
            retorno.EdtCelularHabilita = retorno.EdtDddTelefoneHabilita;
            // The DN number fields appear only when RevendaMontadora is 'S'; a null
            // RevendaMontadora counts as not 'S'.
            retorno.LblFilNumeroDnVisivel = retorno.RgInfAdicConcessionariasVisivel;
            retorno.EdtFilNumeroDnVisivel = retorno.RgInfAdicConcessionariasVisivel;
            // The Ouro, Prata and Bronze checkboxes show when the CAC ClassificaClienteEspecial
            // parameter is 'S'; null counts as 'N'.
            retorno.ChkOuroFilVisivel = retorno.ClassClienteEspcial;
            retorno.ChkPrataFilVisivel = retorno.ClassClienteEspcial;
            retorno.ChkBronzeFilVisivel = retorno.ClassClienteEspcial;
            // The ARI code and the ANP installation and activity fields all show when TipoMarca is
            // 'P'.
            retorno.EdtCodAriVisivel = retorno.LblCodAriVisivel;
            retorno.LblCodInstalacaoAnpVisivel = retorno.LblCodAriVisivel;
            retorno.EdtCodInstalacaoAnpVisivel = retorno.LblCodAriVisivel;
            retorno.LblAtivEcoAnpVisivel = retorno.LblCodAriVisivel;
            retorno.EdtCodAtivEcoAnpVisivel = retorno.LblCodAriVisivel;
            // The credit situation label follows the empresa integration flag computed in the
            // initializer.
            retorno.LblSitCreditoSapVisivel = retorno.UsaIntegracaoSap;
            retorno.EdtClienteFordVisivel = retorno.LblCodigoFordVisivel;
            retorno.EdtClienteCitroenVisivel = retorno.LblCodigoCitroenVisivel;
            // For Marca "HAR" or "had" the anchored pattern matches and all five card fields show.
            // "HARD" does not match, because the pattern allows exactly three characters.
            retorno.EdtHogVisivel = retorno.Label80Visivel;
            retorno.LblPercHogVisivel = retorno.Label80Visivel;
            retorno.LblValidadeHogVisivel = retorno.Label80Visivel;
            retorno.EdtHogPerDescVisivel = retorno.Label80Visivel;
            retorno.EdtDtaValidadeCartaoHogVisivel = retorno.Label80Visivel;
            // The transmission date field follows the Marca and TipoMarca 'M' test used for its
            // label.
            retorno.EdtDtaTransmDbmVisivel = retorno.LblhondaVisivel;
            // The main phone field is shown when MyLorneren is in use or when the Digitro integration
            // parameter is 'S'. A missing Digitro parameter counts as 'N'.
            retorno.LblFonePrincipalVisivel = retorno.UtilizaMyLorneren || cacParametro.DigitroUtilizaIntegracao.GetValueOrDefault('N').Equals('S');
            // The edit follows its label. For example, UtilizaMyLorneren false with a null Digitro
            // parameter gives false for both.
            retorno.EdtFonePrincipalVisivel = retorno.LblFonePrincipalVisivel;
            // The complement and other-information tabs share the Contato permission with the
            // contact tab.
            retorno.TabComplementoVisivel = retorno.TabContatoVisivel;
            retorno.TabOutrasInfoVisivel = retorno.TabContatoVisivel;
            // The credit tab shows if either the automatic application panel or the charge-fee
            // edit is allowed. For example, PnlCreditoVisivel false and EdtCobraTaxaHabilita true
            // gives true.
            retorno.TabCreditoVisivel = retorno.PnlCreditoVisivel || retorno.EdtCobraTaxaHabilita;

            return retorno;
        }

        /// <summary>
        /// Builds the blank customer shown when the screen opens. It takes the ids from the request
        /// and adds an empty PessoaFisica, a PessoaJuridica with tax defaults from FAT_PARAMETRO,
        /// and the FatClienteModel from CreateNewRecord.
        /// </summary>
        private FatClienteRequestModel CriaDadosCliente(FatClienteUsuarioModel request)
        {
            // A missing parameter row is replaced by an empty model, so every ?? fallback below
            // applies. IncidePisSt then becomes '1', the other incidence flags 'N', and ValBasePcc
            // 0.
            var fatParametro = new FatParametroModulo().GetFatParametro(request.Empresa, request.Revenda) ?? new();
            var retorno = new FatClienteRequestModel
            {

                Empresa = request.Empresa,
                Revenda = request.Revenda,
                Usuario = request.Usuario,

                PessoaFisica = new FatPessoaFisicaModel(),

                PessoaJuridica = new FatPessoaJuridicaModel()
                {
                    IncidePisSt = (fatParametro.MarcarIncidePisSt ?? "1").ToChar(),
                    IncideCofinsSt = (fatParametro.MarcarIncideCofinsSt ?? "N").ToChar(),
                    IncideCsll = (fatParametro.MarcarIncideCsll ?? "N").ToChar(),
                    CalculaPccPecas = (fatParametro.MarcarTributaPccPecas ?? "N").ToChar(),
                    ValBasePcc = fatParametro.ValorInicialBasePcc ?? 0

                },
                Registro = CreateNewRecord()
            };

            // CreateNewRecord is a local function. It is already called in the initializer above
            // and reads request and fatParametro from this scope.
            return retorno;

            // Operações de Lógicas para Atribuir valores a Model
            FatClienteModel CreateNewRecord()
            {
                // Defaults a new customer to pessoa física ('F'), with every consent flag 'S',
                // credit situation '0' and the current time as registration date. BloqueioCredito
                // and ImprimirLiquidoNf fall back to 'N'. Categoria is the smallest
                // FAT_CATEGORIA_CLIENTE category that is not negative.
                return new FatClienteModel
                {
                    EmpresaOrigem = request.Empresa,
                    RevendaOrigem = request.Revenda,
                    ProdutorRural = 'N',
                    ProdutorRuralSemContraNota = 'N',
                    Fisjur = 'F',
                    CobraTaxa = 'S',
                    TranspRodoviario = 'N',
                    TranspAereo = 'N',
                    TranspMaritimo = 'N',
                    ClienteTransportadora = 'N',
                    TipoDependente = 'T',
                    EmiteCupom = 'S',
                    EmailAutomatico = 'S',
                    EmiteNotasFiscais = 'S',
                    DtaCadastro = DateTime.Now,
                    SituacaoCredito = '0',
                    RecebeEmail = 'S',
                    RecebeMaladireta = 'S',
                    AceitaContatado = 'S',
                    AceitaSms = 'S',
                    AceitaContatoFlychat = 'S',
                    BloqueioCredito = (fatParametro.BloqueioCredito ?? "N").ToChar(),
                    ImprimirLiquidoNf = (fatParametro.MarcarImprimirLiquidoNF ?? "N").ToChar(),
                    Categoria = DbContext.ExecuteScalar<int>(@" SELECT  MIN(CATEGORIA) Menor
                                                                FROM    FAT_CATEGORIA_CLIENTE
                                                                WHERE   CATEGORIA > -1")
                };
            }
        }

        /// <summary>
        /// The order matters here. The reshop override below must run after both builders, because
        /// it overwrites values that each of them set.
        /// </summary>
        public InicializaTelaFatClienteModel InicializaTelaFatCliente(FatClienteUsuarioModel request, ICacParametroModulo cacParametroModulo)
        {
            // This record feeds only CriaDadosIni. Its SMS, special-client, exchange-period and
            // Digitro fields are read there with 'N' as the fallback for null.
            var cacParametro = cacParametroModulo.ObterRegistroCacParametro(request.Empresa, request.Revenda);
            var retorno = CriaDadosIni(request, cacParametro);
            // DadosCliente is attached to the flags model, so the override below can change the
            // record and the flags through one object.
            retorno.DadosCliente = CriaDadosCliente(request);

            // A null result or any value other than exactly "S" leaves the defaults untouched,
            // since string.Equals here is ordinal and accepts null.
            string utilizaIntegracao = DbContext.ExecuteScalar<string>(@"   SELECT  UTILIZA_INTEGRACAO
                                                                    FROM    GER_CADASTRO_RESHOP
                                                                    WHERE   EMPRESA = :Empresa
                                                                    AND     REVENDA = :Revenda", request);
            if (string.Equals(utilizaIntegracao, "S"))
            {
                // With the integration on, the new customer starts with all five consents 'N' and
                // the screen cannot change them. This replaces the 'S' defaults from
                // CreateNewRecord and the enable flags from CriaDadosIni, including the
                // permission-based EdtAceitaContatadoHabilita.
                retorno.DadosCliente.Registro.RecebeEmail = 'N';
                retorno.DadosCliente.Registro.RecebeMaladireta = 'N';
                retorno.DadosCliente.Registro.AceitaContatado = 'N';
                retorno.DadosCliente.Registro.AceitaSms = 'N';
                retorno.DadosCliente.Registro.AceitaContatoFlychat = 'N';

                retorno.EdtRecebeEmailHabilita = false;
                retorno.EdtRecebeMaladiretaHabilita = false;
                retorno.EdtAceitaContatadoHabilita = false;
                retorno.EdtAceitaSmsHabilita = false;
                retorno.EdtAceitaContatoFlychatHabilita = false;
            }

            return retorno;
        }

        public string RetornaNomeFornecedorTerceiro(int cliente)
        {
            // Returns NOME only for a customer flagged as a third-party service supplier; an
            // unflagged or unknown customer yields no row.
            string sqlAcoesCli = @" SELECT NOME 
                         FROM FAT_CLIENTE
                         WHERE CLIENTE = :cliente
                           AND FORNEC_SERVICO_TERCEIRO = 'S' ";

            return DbContext.ExecuteScalar<string>(sqlAcoesCli, new { cliente });
        }

        public FatClienteDocFisicaJuridicaModel ObterFatClienteDocFisicaJuridica(int? cliente)
        {
            // The left joins keep customers that lack a CPF or CNPJ row, so Cpf or Cgc can come
            // back empty. Customers whose FISJUR is neither 'F' nor 'J' are excluded, and a null
            // cliente matches nothing because SQL equality with NULL is never true.
            var sql = @"SELECT
	                                FC.NOME Nome,
	                                FC.FISJUR Fisjur,
	                                FPF.CPF Cpf,
	                                FPJ.CGC Cgc
                                FROM
	                                FAT_CLIENTE FC
                                LEFT OUTER JOIN FAT_PESSOA_FISICA FPF ON (FC.CLIENTE = FPF.CLIENTE)
                                LEFT OUTER JOIN FAT_PESSOA_JURIDICA FPJ ON (FC.CLIENTE = FPJ.CLIENTE)
                                WHERE
	                                FC.CLIENTE = :Cliente
	                                AND FC.FISJUR IN ('F', 'J')";

            return DbContext.Obter<FatClienteDocFisicaJuridicaModel>(sql, new { Cliente = cliente });
        }
        /// <summary>
        /// Builds the Alvodor recap status for one customer. An unknown customer gives an empty
        /// model; otherwise optional fields are copied only when they hold a real value.
        /// </summary>
        public DadosRecapagemModel BuscaDadosRecapagem(int cliente)
        {
            var DadosRecapagemModel = new DadosRecapagemModel();

            FatClienteCompletoModel dadosCliente = ObterRegistroCliente(cliente, null);

            if (dadosCliente != null)
            {
                // A null recap flag is reported as 'N'.
                DadosRecapagemModel.ClienteRecapagemAlvodor = dadosCliente.ClienteRecapagemAlvodor ?? 'N';

                //só preenche as datas de envio e o código quando estiverem informados,
                //para que o campo não fique "0"
                if (dadosCliente.DtaUltimoEnvioAlvodor != null && dadosCliente.DtaUltimoEnvioAlvodor != DateTime.FromOADate(0))
                {
                    DadosRecapagemModel.DtaUltimoEnvioAlvodor = dadosCliente.DtaUltimoEnvioAlvodor;
                }

                // A null code becomes 0 through GetValueOrDefault and is skipped, just like an
                // explicit 0.
                if (dadosCliente.CodigoClienteAlvodor.GetValueOrDefault() != 0)
                {
                    DadosRecapagemModel.CodigoClienteAlvodor = dadosCliente.CodigoClienteAlvodor;
                }

                // This follows the same rule as the first date: null and the OLE Automation zero
                // date are left unset.
                if (dadosCliente.DtaUltimoEnvioLcAlvodor != null && dadosCliente.DtaUltimoEnvioLcAlvodor != DateTime.FromOADate(0))
                {
                    DadosRecapagemModel.DtaUltimoEnvioLcAlvodor = dadosCliente.DtaUltimoEnvioLcAlvodor;
                }

                // Only 'C' and 'N' are mapped to text. Any other status, or null, leaves Status at
                // the model's default.
                switch (dadosCliente.StatusEnvioAlvodor)
                {
                    case 'C':
                        DadosRecapagemModel.Status = "Envio Confirmado";
                        break;
                    case 'N':
                        DadosRecapagemModel.Status = "Não Enviado";
                        break;
                }
            }

            return DadosRecapagemModel;
        }

        /// <summary>
        /// Reads the transport columns of one customer. The optional transaction lets
        /// AlteraTransporteFatCliente read inside its own transaction and keep the result as the
        /// before-image for its log.
        /// </summary>
        public ConsultaTransporteFatClienteModel ConsultaTransporteFatCliente(int cliente, IDbTransaction transaction = null)
        {
            string sqlConsultaTransporte = @" SELECT
                                 ORIGEM Origem,
                                 DTA_ULTIMA_ALTERACAO DtaUltimaAlteracao,
                                 TRANSPORTADORA Transportadora,
                                 HORARIO_COLETA HorarioColeta,
                                 TRANSP_AEREO TranspAereo,
                                 TRANSP_RODOVIARIO TranspRodoviario,
                                 TRANSP_MARITIMO TranspMaritimo,
                                 NUMERO_TRANSPORTADORA NumeroTransportadora
                           FROM FAT_CLIENTE
                                where
                                 CLIENTE = :cliente";

            return DbContext.Obter<ConsultaTransporteFatClienteModel>(sqlConsultaTransporte, new { cliente }, transaction);
        }


        /// <summary>
        /// Updates transport data in its own transaction: it loads the current values, updates,
        /// logs old against new, then commits. Unlike the delete, errors are rethrown unchanged, so
        /// the not-found 412 reaches the caller with its own message.
        /// </summary>
        public string AlteraTransporteFatCliente(AlteraTransporteFatClienteRequest request)
        {
            var transaction = DbContext.BeginTrasaction();

            try
            {
                // Doubles as the existence check and as the old values written to the change log.
                var consulta = ConsultaTransporteFatCliente(request.Cliente, transaction);

                if (consulta == null)
                {
                    throw new BeltaroException("Não foi possível localizar o cliente informado.", null, 412);
                }

                string sqlUpdateTransporteCliente = @" update FAT_CLIENTE set
                                 ORIGEM = :Origem,
                                 DTA_ULTIMA_ALTERACAO = :DtaUltimaAlteracao,
                                 TRANSPORTADORA = :Transportadora,
                                 HORARIO_COLETA = :HorarioColeta,
                                 TRANSP_AEREO = :TranspAereo,
                                 TRANSP_RODOVIARIO = :TranspRodoviario,
                                 TRANSP_MARITIMO = :TranspMaritimo,
                                 NUMERO_TRANSPORTADORA = :NumeroTransportadora
                                where
                                 CLIENTE = :Cliente ";

                // This one object is both the update's parameter source and the after-image for
                // the log. Origem is always 'A' and the change date is today's date without time,
                // whatever the request holds.
                var request2 = new
                {
                    Origem = 'A',
                    DtaUltimaAlteracao = DateTime.Now.Date,
                    request.Transportadora,
                    HorarioColeta = request.HorarioColeta,
                    TranspAereo = request.TranspAereo,
                    TranspRodoviario = request.TranspRodoviario,
                    TranspMaritimo = request.TranspMaritimo,
                    request.NumeroTransportadora,
                    request.Cliente
                };

                int rows = DbContext.Execute(sqlUpdateTransporteCliente, request2, transaction);

                if (rows > 0)
                {
                    // The log key joins empresa, revenda and cliente with hyphens; empresa 1,
                    // revenda 2 and cliente 345 give "1-2-345". It is written inside the
                    // transaction, so a rollback undoes it too.
                    new FuncoesGerais(DbContext).GravaLogAlteracao(
                                request.Empresa,
                                request.Revenda,
                                "A",
                                "FAT_CLIENTE",
                                $"{request.Empresa}-{request.Revenda}-{request.Cliente}",
                                consulta,
                                request2,
                                transaction
                            );

                    DbContext.CommitTransaction(transaction);

                    return $"{rows} registro(s) alterado(s) com sucesso";
                }

                // Zero affected rows is reported as a message rather than an error, after the
                // rollback.
                DbContext.RollbackTransaction(transaction);

                return "Nenhum registro foi alterado.";
            }
            catch
            {
                DbContext.RollbackTransaction(transaction);

                // A bare throw keeps the original exception and its stack trace after the
                // rollback.
                throw;
            }
        }

        /// <summary>
        /// Returns the bytes of a customer's scanned image from the revenda's image directory, or
        /// throws 412 when it cannot.
        /// </summary>
        public byte[] VisualizaImagemCliente(VisualizaImagemClienteRequest request)
        {
            var dirParam = new GerRevendaModulo().BuscaParametrosImagens(request.Empresa, request.Revenda);

            byte[] arquivoBytes = null;

            // An empty or null Terminacao parameter skips the lookup entirely, which leads to the
            // not-found exception below.
            if (!string.IsNullOrEmpty(dirParam.Terminacao))
            {
                var arquivo = request.NomeArquivo;

                // SegurancaArquivos is given the image directory and the requested name. Only its
                // CaminhoSeguro is read, and only when IsValid is true; a null IsValid counts as
                // false.
                var arq = new MelveLin.Seguranca.SegurancaArquivos(dirParam.DirImagemCliente, arquivo);

                if (arq.IsValid.GetValueOrDefault(false) && System.IO.File.Exists(arq.CaminhoSeguro))
                {
                    arquivoBytes = System.IO.File.ReadAllBytes(arq.CaminhoSeguro);
                }
            }

            // One message covers all three misses: an empty Terminacao, an invalid path, or a file
            // that does not exist.
            if (arquivoBytes is null)
            {
                throw new BeltaroException("Arquivo de imagem digitalizada não encontrado.", null, 412);
            }

            return arquivoBytes;
        }
    }
}
