/*
 * Connects a vehicle dealer system to two external stock-registration services and to a billing
 * service, using one company/branch pair (empresa, revenda) to choose the environment, certificate
 * and credentials for each call. Calls to the first service go through RequestRenave with a client
 * certificate loaded by CarregarCertificado; calls to the second go through RequestDataStock with
 * a bearer token obtained by ObterTokenDataStock. On a failed call, either error handler first
 * cancels billing and deletes the local entry for the chassis or plate, then always throws a
 * BeltaroException with a user-facing message. The remaining methods read and write the
 * GER_REVENDA, FAT_CLIENTE, OFI_RENAVE_DOCTO and VEI_TOKEN_CTRL_STOCK tables, and turn stock query
 * results into display rows.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Seguranca;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Financeiro.Compartilhado;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Enum;
using MelveLin.Infra.Modulos;
using MelveLin.Seguranca.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Enums;
using MelveLin.Utils.Extensions;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;

namespace MelveLin.Veiculo.Modulo
{
    /// <summary>
    /// Every public operation is scoped by empresa and revenda; whether the environment flag from
    /// gerRevendaModulo.ObterAmbienteRenave equals 1 decides production versus test endpoints,
    /// token host, partner id, and whether billing requests are sent at all.
    /// </summary>
    public class RenaveModulo : BaseModulo
    {
        /// <summary>
        /// Source of the environment flag, CNPJ, company name, UF and client code for each
        /// empresa/revenda; every environment and billing method here reads through it.
        /// </summary>
        private readonly GerRevendaModulo gerRevendaModulo = new GerRevendaModulo();
        /// <summary>
        /// Used only by the two error handlers, to find and delete the local entry (code 99) when a
        /// remote call fails.
        /// </summary>
        private readonly RenaveRelatorioModulo _renaveRelatorioModulo = new RenaveRelatorioModulo();
        /// <summary>
        /// Gives the approval state for a stock id; SituacaoProcessamento reads it only when the
        /// branch uses the approval process.
        /// </summary>
        private readonly VeiRenaveAprovacaoModulo processoAprovacaoModulo = new VeiRenaveAprovacaoModulo();
        /// <summary>
        /// Evaluated on each access; ObterListaDeChassiComSaida passes it to CNPUtils.DataHoraPSql
        /// so the date literals written into its SQL match the connected database.
        /// </summary>
        private TipoBanco BancoDeDados { get => DbContext.IsOracle() ? TipoBanco.Oracle : TipoBanco.SqlServer; }

        /// <summary>
        /// Reads the general certificate columns (PASSWORD_CERTIFICADO, PATH_CERTIFICADO) for the
        /// branch, not the Renave-specific ones; AtualizarCampoDoCertRenave copies these into the
        /// Renave columns.
        /// </summary>
        public InformacoesCertificado BuscaCertificadoParaAtualizarCampos(int empresa, int revenda)
        {
            string consultarInformacoesDoCertificado = @"SELECT
	                            gr.PASSWORD_CERTIFICADO AS PasswordCertificado,
	                            gr.PATH_CERTIFICADO AS PathCertificado 
                            FROM
	                            GER_REVENDA gr
                            WHERE
	                            gr.EMPRESA = :empresa 
                            AND 
	                            gr.REVENDA = :revenda";

            return DbContext.Obter<InformacoesCertificado>(consultarInformacoesDoCertificado, new { empresa, revenda });
        }

        /// <summary>
        /// Copies the general certificate path and encrypted password into the Renave certificate
        /// columns of the same GER_REVENDA row, so BuscaCertificado can fall back to the general
        /// certificate.
        /// </summary>
        public void AtualizarCampoDoCertRenave(int empresa, int revenda)
        {
            //Buscar os campos do certificado digital (NF)
            InformacoesCertificado informacoesCertificado = BuscaCertificadoParaAtualizarCampos(empresa, revenda);

            // With no general certificate path there is nothing to copy, so the call stops with a
            // precondition error; BuscaCertificado relies on this throw to leave its loop.
            if (string.IsNullOrEmpty(informacoesCertificado.PathCertificado))
                throw new BeltaroException("Certificado ainda não preenchido", HTTP.PRECONDITION_FAILED);

            //Setar os campos do Renave com os campos do certificado da NF
            string setandoCamposDoCertificadoRenave = @"UPDATE 
	                        GER_REVENDA 
                        SET 
	                        PASSWORD_CERTIFICADO_RENAVE = :passwordCertificado,
	                        PATH_CERTIFICADO_RENAVE = :pathCertificado
                        WHERE 
	                        EMPRESA = :empresa
                        AND
	                        REVENDA = :revenda";

            // The password is copied as stored; CarregarCertificado decrypts it later.
            DbContext.Execute(setandoCamposDoCertificadoRenave, new
            {
                empresa,
                revenda,
                passwordCertificado = informacoesCertificado.PasswordCertificado,
                pathCertificado = informacoesCertificado.PathCertificado
            });
        }

        #region --> Certificado Digital
        /// <summary>
        /// Returns the Renave certificate path and password for the branch. If the Renave path is
        /// empty, it copies the general certificate into the Renave columns and reads again.
        /// </summary>
        public InformacoesCertificado BuscaCertificado(int empresa, int revenda)
        {
            string consultarInformacoesDoCertificado = @"SELECT
	                            gr.PASSWORD_CERTIFICADO_RENAVE AS PasswordCertificado,
	                            gr.PATH_CERTIFICADO_RENAVE AS PathCertificado 
                            FROM
	                            GER_REVENDA gr
                            WHERE
	                            gr.EMPRESA = :empresa 
                            AND 
	                            gr.REVENDA = :revenda";
            InformacoesCertificado informacoes = null;
            bool repeteConsulta = true;

            // The loop ends in one of two ways: a read that returns a non-empty Renave path, or
            // AtualizarCampoDoCertRenave throwing when the general path is empty too. In the usual
            // case there are at most two reads: empty, copy, then filled.
            while (repeteConsulta)
            {
                informacoes = DbContext.Obter<InformacoesCertificado>(consultarInformacoesDoCertificado, new { empresa, revenda });
                if (string.IsNullOrEmpty(informacoes.PathCertificado))
                {
                    AtualizarCampoDoCertRenave(empresa, revenda);
                }
                else
                {
                    repeteConsulta = false;
                }
            }
            return informacoes;
        }

        /// <summary>
        /// The caller owns the returned certificate and must dispose it; ObterCodigoMunicipio wraps
        /// it in a using block around RequestRenave.
        /// </summary>
        public X509Certificate2 CarregarCertificado(int empresa, int revenda)
        {
            InformacoesCertificado informacoes = BuscaCertificado(empresa, revenda);

            X509Certificate2 cert = null;

            // If either the password or the path is empty, no load is attempted, cert stays null,
            // and the check below throws.
            if (!string.IsNullOrEmpty(informacoes.PasswordCertificado) && !string.IsNullOrEmpty(informacoes.PathCertificado))
            {
                // The stored password is encrypted; BeltaroUtilsComponentes.DeCript turns it into
                // the plain text the X509Certificate2 constructor needs.
                string senhaDecriptografada = BeltaroUtilsComponentes.DeCript(informacoes.PasswordCertificado);

                try
                {
                    // The key is stored in the machine key set and marked exportable, so it can be
                    // read under the service account. It is removed when this object is released.
                    cert = new X509Certificate2(informacoes.PathCertificado, senhaDecriptografada, X509KeyStorageFlags.MachineKeySet | X509KeyStorageFlags.Exportable);
                }
                catch
                {
                    // Any load failure, such as a wrong password, an unreadable file or a bad
                    // path, becomes the same "not found" message, and the original exception is
                    // discarded.
                    throw new BeltaroException("Certificado Digital não encontrado!", HTTP.PRECONDITION_FAILED);
                }
            }
            // Reached with null only when the password or path was empty, because a failed load
            // has already thrown above.
            if (cert == null)
            {
                throw new BeltaroException("Certificado Digital não encontrado", HTTP.PRECONDITION_FAILED);
            }
            return cert;
        }
        #endregion

        /// <summary>
        /// Removes every whitespace character, including inner ones: "ABC 1D23" becomes "ABC1D23".
        /// A null or empty plate is rejected before the regex runs.
        /// </summary>
        public string TirarEspacos(string placa)
        {
            if (string.IsNullOrEmpty(placa))
                throw new BeltaroException("Placa não informada.", HTTP.PRECONDITION_FAILED);

            return RegexExtensions.Replace(placa, @"\s", "");
        }

        /// <summary>
        /// Parses the text as an unsigned 64-bit number and left-pads it to 14 digits: "1234" gives
        /// "00000000001234". Punctuation such as dots or slashes makes Convert.ToUInt64 throw
        /// FormatException, so callers must pass digits only.
        /// </summary>
        public string FormataCNPJ(string CNPJ)
        {
            return Convert.ToUInt64(CNPJ).ToString(@"00000000000000");
        }
        /// <summary>
        /// Same as FormataCNPJ, but padded to 11 digits: "12345678909" stays as it is, and
        /// "345678909" gives "00345678909". Leading zeros lost in a numeric column are restored
        /// here.
        /// </summary>
        public string FormataCPF(string CPF)
        {
            return Convert.ToUInt64(CPF).ToString(@"00000000000");
        }

        /// <summary>
        /// Pads to 8 digits, so "1310100" becomes "01310100"; input must be digits only.
        /// </summary>
        public string FormataCEP(string CEP)
        {
            return Convert.ToUInt64(CEP).ToString(@"00000000");
        }
        /// <summary>
        /// Replaces each accented letter with the letter at the same index in the unaccented string
        /// (both strings have 46 characters). For example, "Ribeirão Preto" becomes "Ribeirao
        /// Preto". Characters outside the list are left unchanged, and case is kept.
        /// </summary>
        public string RemoveAncentos(string palavra)
        {
            string textoComAcento = "ÄÅÁÂÀÃäáâàãÉÊËÈéêëèÍÎÏÌíîïìÖÓÔÒÕöóôòõÜÚÛüúûùÇç";
            string textoSemAcento = "AAAAAAaaaaaEEEEeeeeIIIIiiiiOOOOOoooooUUUuuuuCc";
            // Each pass replaces every occurrence of one accented character in the whole string,
            // so a single pass over the table is enough.
            for (int i = 0; i < textoComAcento.Length; i++)
            {
                palavra = palavra.Replace(textoComAcento[i].ToString(), textoSemAcento[i].ToString());
            }

            return palavra;
        }

        /// <summary>
        /// Returns the Id of the first municipality whose name equals the given name once accents
        /// are removed and trailing whitespace is trimmed. The comparison is case-sensitive, and
        /// leading spaces still count.
        /// </summary>
        public string ValidaMunicipio(IList<ConsultaMunicipioRetorno> municipios, string nome)
        {
            try
            {
                // First throws when nothing matches; a null list or a null name also throws, and
                // the catch turns all of these into the same message.
                return municipios.First(municipio => RemoveAncentos(municipio.Nome).TrimEnd() == RemoveAncentos(nome).TrimEnd()).Id;
            }
            catch
            {
                throw new BeltaroException("Municipio não encontrado, verifique o nome do mesmo.", HTTP.PRECONDITION_FAILED);
            }
        }

        /// <summary>
        /// Picks the Id of the first authorization whose state is exactly "CRIADA". An empty list,
        /// no match or a null list all produce the same precondition error.
        /// </summary>
        public int ValidaAutorizacao(List<RetornoDadosTransferenciaModel> autorizacao)
        {
            try
            {
                return autorizacao.First(autoriza => autoriza.EstadoAutorizacaoTransferencia == "CRIADA").Id;
            }
            catch
            {
                throw new BeltaroException("Autorização não encontrada, verifique se ela foi criada.", HTTP.PRECONDITION_FAILED);
            }
        }

        /// <summary>
        /// Each field is checked only when non-empty, so null or "" pass. char.IsDigit also accepts
        /// non-ASCII Unicode digits.
        /// </summary>
        public void ValidarCamposNumericos(string renavam, string codCrv, string numeroCrv)
        {
            if (!string.IsNullOrEmpty(renavam))
            {
                if (!renavam.All(char.IsDigit)) throw new BeltaroException("O renavam não pode conter letras.", HTTP.PRECONDITION_FAILED);
            }
            if (!string.IsNullOrEmpty(codCrv))
            {
                if (!codCrv.All(char.IsDigit)) throw new BeltaroException("O código do CRV não pode conter letras.", HTTP.PRECONDITION_FAILED);
            }
            if (!string.IsNullOrEmpty(numeroCrv))
            {
                if (!numeroCrv.All(char.IsDigit)) throw new BeltaroException("O número do CRV não pode conter letras.", HTTP.PRECONDITION_FAILED);
            }
        }

        /// <summary>
        /// Always throws. Given a message like "...could not be converted to Domain.Entities.Foo.
        /// Path: $.x", the split yields ["...could not be ", "Foo", "$.x"], and "Foo" is shown as
        /// the field to check.
        /// </summary>
        public void VerificaErroCampo(string erro)
        {
            // Takes the text between "converted to Domain.Entities." and ". Path: " as the field
            // name. With no such markers, partes[1] is out of range and an IndexOutOfRangeException
            // escapes instead of the message.
            string[] partes = erro.Split(new[] { "converted to Domain.Entities.", ". Path: " }, StringSplitOptions.None);
            throw new BeltaroException("Confira se o campo " + partes[1].Trim() + " está preenchido corretamente, acesse o menu [Oficina > Ficha de Seguimento > Manutenção].", HTTP.PRECONDITION_FAILED);
        }

        #region --> Varáveis de Ambiente (Segurança)
        /// <summary>
        /// Returns the production base address only when ObterAmbienteRenave returns exactly 1. Any
        /// other value, including 0, selects the test address. RequestRenave appends the endpoint
        /// path to this value.
        /// </summary>
        public string EscolheAmbiente(int empresa, int revenda)
        {
            string ambiente = "https://hom.renave.estaleiro.serpro.gov.br/renave-ws";
            if (gerRevendaModulo.ObterAmbienteRenave(empresa, revenda) == 1)
            {
                ambiente = "https://renave.estaleiro.serpro.gov.br/renave-ws";
            }
            return ambiente;
        }

        /// <summary>
        /// Same rule as EscolheAmbiente, for the base host used by RequestDataStock when
        /// cadastrarEstabelecimento is false.
        /// </summary>
        public string EscolheAmbienteDataStock(int empresa, int revenda)
        {
            string ambiente = "https://dms-dev.stok-e.com";
            if (gerRevendaModulo.ObterAmbienteRenave(empresa, revenda) == 1)
            {
                ambiente = "https://dms.stok-e.com";
            }
            return ambiente;
        }

        /// <summary>
        /// Same environment rule for the host that TokenDataStock posts credentials to.
        /// </summary>
        public string EscolheAmbienteTokenDataStock(int empresa, int revenda)
        {
            string ambiente = "https://autenticacao-dev.stok-e.com";
            if (gerRevendaModulo.ObterAmbienteRenave(empresa, revenda) == 1)
            {
                ambiente = "https://autenticacao.stok-e.com";
            }
            return ambiente;
        }

        /// <summary>
        /// Same environment rule for the host RequestDataStock uses when cadastrarEstabelecimento
        /// is true.
        /// </summary>
        public string EscolheAmbienteCadastroDataStock(int empresa, int revenda)
        {
            string ambiente = "https://cadastro-dev.stok-e.com";
            if (gerRevendaModulo.ObterAmbienteRenave(empresa, revenda) == 1)
            {
                ambiente = "https://cadastro.stok-e.com";
            }
            return ambiente;
        }

        /// <summary>
        /// Returns 30 when the environment flag is 1 and 7 otherwise.
        /// </summary>
        public int EscolheIdParceiroDataStockPorAmbiente(int empresa, int revenda)
        {
            int idParceiro = 7;

            if (gerRevendaModulo.ObterAmbienteRenave(empresa, revenda) == 1)
            {
                idParceiro = 30;
            }

            return idParceiro;
        }

        /// <summary>
        /// Returns 'P' when the environment flag is 1 and 'H' otherwise; TokenDataStock stores this
        /// letter in the Ambiente column of the token row.
        /// </summary>
        public char ObterAmbientePorLetra(int empresa, int revenda)
        {
            char ambiente = 'H';
            if (gerRevendaModulo.ObterAmbienteRenave(empresa, revenda) == 1)
            {
                ambiente = 'P';
            }
            return ambiente;
        }
        #endregion

        #region --> Bilhetagem
        /// <summary>
        /// Shared sender for the billing endpoints. It adds JSON and no-cache headers to the
        /// request passed in, so the caller's request object is changed. Any unsuccessful response
        /// becomes one generic instability message, and the response body is discarded.
        /// </summary>
        private string RequisicaoBilhetagem(string url, RestRequest request)
        {
            RestClient client = new RestClient("https://bilhetagem.example" + url);
            client.Timeout = -1;
            request.AddHeader("Cache-Control", "no-cache");
            request.AddHeader("Accept", "application/json");
            request.AddHeader("Content-Type", "application/json");

            var response = client.Execute(request);

            if (!response.IsSuccessful)
            {
                throw new BeltaroException("Instabilidade no processo de integração, tente novamente mais tarde.", HTTP.PRECONDITION_FAILED);
            }
            return response.Content;
        }

        /// <summary>
        /// Posts a sale record to the billing service, or a cancellation when tipo is 'C'. The
        /// payload is built, with its three branch lookups, on every call, but it is only sent when
        /// the environment flag is 1, so in test nothing is billed.
        /// </summary>
        public void ControleBilhetagem(int empresa, int revenda, string chassi, string placa, char? tipo, string tipoSaida, string utilizaIntegracao = "N")
        {
            var url = "/api/Bilhetagem/CadastraBilhetagem";

            if (tipo == 'C')
            {
                url = "/api/Bilhetagem/CancelarBilhetagem";
            }

            RestRequest request = new RestRequest(Method.POST);
            // dataVenda is the current local date in yyyy-MM-dd format, not the vehicle's sale
            // date; CadastraAuditoriaBilhetagem sends the real exit date instead.
            request.AddJsonBody(new
            {
                dataVenda = DateTime.Now.ToString("yyyy-MM-dd"),
                nomeConcessionario = gerRevendaModulo.RetornaRazaoSocial(empresa, revenda),
                cnpjConcessionario = gerRevendaModulo.ObterCnpj(empresa, revenda),
                chassi,
                placa,
                dmsFabricante = "MelveLin",
                tipoSaida,
                ufRevenda = gerRevendaModulo.ObterUF(empresa, revenda),
                utilizaIntegracao,
            });

            if (gerRevendaModulo.ObterAmbienteRenave(empresa, revenda) == 1)
            {                
                RequisicaoBilhetagem(url, request);
            }
        }

        /// <summary>
        /// Sends one audit record for a vehicle that already left stock, fixed as tipoSaida "S" and
        /// utilizaIntegracao "N". Like ControleBilhetagem, it only posts when the environment flag
        /// is 1.
        /// </summary>
        public void CadastraAuditoriaBilhetagem(int empresa, int revenda, string chassi, string placa, DateTime dataSaida)
        {
            var url = "/api/Bilhetagem/CadastraAuditoria";

            RestRequest request = new RestRequest(Method.POST);
            request.AddJsonBody(new
            {
                dataVenda = dataSaida.ToString("yyyy-MM-dd"),
                nomeConcessionario = gerRevendaModulo.RetornaRazaoSocial(empresa, revenda),
                cnpjConcessionario = gerRevendaModulo.ObterCnpj(empresa, revenda),
                chassi,
                placa,
                dmsFabricante = "MelveLin",
                tipoSaida = "S",
                ufRevenda = gerRevendaModulo.ObterUF(empresa, revenda),
                utilizaIntegracao = "N",
            });

            if (gerRevendaModulo.ObterAmbienteRenave(empresa, revenda) == 1)
            {
                RequisicaoBilhetagem(url, request);
            }
        }

        /// <summary>
        /// Asks the billing service for the audit settings of a CNPJ. It returns null without any
        /// request outside production (flag other than 1), and ServicoAuditoriaRenave treats that
        /// null as "do nothing".
        /// </summary>
        public ConfiguracaoAutoria AuditoriaConfiguracao(int empresa, int revenda, string cnpj)
        {

            var url = "/api/Bilhetagem/ConfiguracaoAuditoria";

            RestRequest request = new RestRequest(Method.GET);
            ConfiguracaoAutoria response = null;
            request.AddParameter("cnpj", cnpj);


            if (gerRevendaModulo.ObterAmbienteRenave(empresa, revenda) == 1)
            {
                response = JsonConvert.DeserializeObject<ConfiguracaoAutoria>(RequisicaoBilhetagem(url, request));
            }

            return response;
        }

        /// <summary>
        /// Audit job: read the settings, and when IniciaAuditoria is set, send one audit record per
        /// chassis that left stock between DataInicial and DataFinal.
        /// </summary>
        public void ServicoAuditoriaRenave(int empresa, int revenda)
        {
            try
            {
                var cnpj = gerRevendaModulo.ObterCnpj(empresa, revenda);
                var configuracao = AuditoriaConfiguracao(empresa, revenda, cnpj);

                if (configuracao != null && configuracao.IniciaAuditoria)
                {
                    // The casts to DateTime throw if either configured date is null; the catch
                    // below turns that into the same "not configured" error.
                    var chassisComSaida = ObterListaDeChassiComSaida(empresa, revenda, (DateTime)configuracao.DataInicial, (DateTime)configuracao.DataFinal);


                    foreach (var chassi in chassisComSaida)
                    {
                        // The plate is sent as null, and the exit date comes from
                        // VEI_VEICULO.DTA_VENDA. A null DataVenda makes the cast throw and stops
                        // the remaining chassis.
                        CadastraAuditoriaBilhetagem(empresa, revenda, chassi.Chassi, null, (DateTime)chassi.DataVenda);
                    }
                }
            }
            catch
            {
                // Every failure inside the block, whether network, deserialization, cast or SQL,
                // is reported with this one message, and the original exception is discarded.
                throw new BeltaroException("0002 - Serviço Renave não configurado.", HTTP.PRECONDITION_FAILED);
            }
        }
        #endregion

        /// <summary>
        /// Returns the home e-mail (E_MAIL_CASA) of the client record linked to the branch. An
        /// empty or null value stops the flow with instructions on where to set it.
        /// </summary>
        public string InformacoesEMAILEmpresa(int empresa, int revenda)
        {
            var idCliente = gerRevendaModulo.ObterRevendaCliente(empresa, revenda).Value;

            string enderecoEmail = @"SELECT 
	                        fc.E_MAIL_CASA 
                        FROM
	                        FAT_CLIENTE fc 
                        WHERE 
	                       fc.CLIENTE = :idCliente";

            var email = DbContext.Obter<string>(enderecoEmail, new { idCliente });

            if (string.IsNullOrEmpty(email))
                throw new BeltaroException("E-mail estabelecimento não encontrado. Verifique o Código do Cliente em [Configuração- Cadastros- Empresas e Revendas], Consulte-o e corrija o e-mail em [Faturamento- Manutenção de Clientes- Cadastro de Clientes, aba Complemento].", HTTP.PRECONDITION_FAILED);

            return email;
        }

        /// <summary>
        /// Loads the logged user's CPF, padded to 11 digits by FormataCPF, together with whether
        /// the user holds permission 921 in FuncoesGerais.PermissaoFuncao.
        /// </summary>
        public InformacoesUsuario CpfOperador(int usuario)
        {
            string cpfOperador = @"SELECT cpf 
                             FROM GER_USUARIO 
                            WHERE USUARIO = :usuario";

            // A NULL column or an absent row is turned into "", so a single check below covers
            // both cases before FormataCPF parses the value.
            var cpf = DbContext.ExecuteScalar<string>(cpfOperador, new { usuario }) ?? "";

            if (string.IsNullOrEmpty(cpf))
                throw new BeltaroException("CPF do operador não foi informado, favor acessar o cadastro do usuário logado e definir o mesmo.", HTTP.PRECONDITION_FAILED);

            return new InformacoesUsuario
            {
                CpfOperador = FormataCPF(cpf),
                PermissaoAlterarCpf = new FuncoesGerais().PermissaoFuncao(usuario, 921)
            };
        }

        /// <summary>
        /// True only when the CNPJ maps to a company/branch record whose Empresa equals the given
        /// one; the branch number is not compared, and an unknown CNPJ gives false.
        /// </summary>
        public bool VerificaCNPJ(string cnpj, int empresa)
        {
            bool retorno = false;
            var empresaRevenda = gerRevendaModulo.ObterEmpresaRevendaPorCNPJ(cnpj);
            if (empresaRevenda != null && empresaRevenda.Empresa == empresa)
            {
                retorno = true;
            }
            return retorno;
        }

        /// <summary>
        /// Fills Nome, Email and Documento (the CPF) from GER_USUARIO for one user id; the other
        /// fields of InformacoesSaidaDeEstoque are left unset.
        /// </summary>
        public InformacoesSaidaDeEstoque ObterInformacoesUsuario(int usuario)
        {
            string informacoesUsuario = @"SELECT 
	                            gu.NOME AS Nome,
	                            gu.EMAIL AS Email,
                                gu.CPF AS Documento
                            FROM  
	                            GER_USUARIO gu
                            WHERE 
	                            gu.USUARIO = :usuario";

            return DbContext.Obter<InformacoesSaidaDeEstoque>(informacoesUsuario, new { usuario });
        }


        /// <summary>
        /// Lists the chassis of vehicles with a finalized (STATUS 'F') exit invoice from this
        /// branch, a non-null ID_RENAVE in the follow-up sheet, and DTA_VENDA inside the day range.
        /// The result is newest invoice movement first.
        /// </summary>
        public IList<InformacoesAuditoria> ObterListaDeChassiComSaida(int empresa, int revenda, DateTime dataInicial, DateTime dataFinal)
        {
            // The WHERE conditions on FMC and OFS drop rows where those left joins found nothing,
            // so only vehicles with a matching invoice and follow-up sheet are returned. The date
            // bounds are written into the SQL text through CNPUtils.DataHoraPSql, not bound as
            // parameters.
            string consultaListaChassi = $@"SELECT 
                                VV.CHASSI AS Chassi,
                                VV.DTA_VENDA AS DataVenda
                           FROM 
                       		    VEI_VEICULO VV 
                       	    LEFT JOIN
                    	        FAT_MOVIMENTO_CAPA FMC 
                            ON 
                    	       (FMC.EMPRESA = VV.EMPRESA_NFSAIDA 
                            AND 
                                FMC.REVENDA = VV.REVENDA_NFSAIDA
                            AND
                    	        FMC.NUMERO_NOTA_FISCAL = VV.NUMERO_NOTA_NFSAIDA
                    	    AND
                                FMC.SERIE_NOTA_FISCAL = VV.SERIE_NOTA_FISCAL_NFSAIDA
                            AND
                    	        FMC.TIPO_TRANSACAO = VV.TIPO_TRANSACAO_NFSAIDA
                    	    AND 
                    		    FMC.CONTADOR = VV.CONTADOR_NFSAIDA) 
                    	    LEFT JOIN
	                            VEI_MODELO VM 
                            ON 
	                            (VM.EMPRESA = VV.EMPRESA 
                            AND 
	                            VM.MODELO = VV.MODELO)  
                            LEFT JOIN
	                            OFI_FICHA_SEGUIMENTO OFS 
                            ON 
	                            (OFS.CHASSI = VV.CHASSI)   	
                            WHERE 
	                            VV.EMPRESA_NFENTRADA = :empresa
                            AND 
	                            FMC.STATUS = 'F'
                            AND 
                                FMC.EMPRESA = :empresa 
                            AND
                                FMC.REVENDA = :revenda
                            AND 
                                OFS.ID_RENAVE IS NOT NULL
                            AND
                                VV.DTA_VENDA
                            BETWEEN
                                {CNPUtils.DataHoraPSql(dataInicial.PrimeiraHora(), this.BancoDeDados)}
                            AND
                                {CNPUtils.DataHoraPSql(dataFinal.UltimaHora(), this.BancoDeDados)}
                            ORDER BY 
                                FMC.DTA_ENTRADA_SAIDA DESC";


            return DbContext.ObterLista<InformacoesAuditoria>(consultaListaChassi, new { empresa, revenda });
        }

        /// <summary>
        /// Looks up municipality ids by name and UF through the Renave API. Accents are removed
        /// from the name before sending, and the certificate is disposed as soon as the request
        /// returns.
        /// </summary>
        public IList<ConsultaMunicipioRetorno> ObterCodigoMunicipio(int empresa, int revenda, string municipio, string uf)
        {
            var url = "/api/municipios";

            RestRequest request = new RestRequest(Method.GET);

            request.AddParameter("nome", RemoveAncentos(municipio));
            request.AddParameter("uf", uf);

             string response;
             using (var cert = CarregarCertificado(empresa, revenda))
             {
                 response = RequestRenave(empresa, revenda, url, request, cert);
             }

            // If RequestRenave hit an error, its handler has already thrown, so only a successful
            // body reaches deserialization.
            return JsonConvert.DeserializeObject<IList<ConsultaMunicipioRetorno>>(response);
        }

        #region --> Gravacao Documento 
            /// <summary>
            /// Stores a document per (placa, descDocumento): an existing pair is updated in place,
            /// otherwise a new row is inserted with an id from the RENAVEDOCTO sequence and today's
            /// date.
            /// </summary>
            public void GravarDocumento(int empresa, int revenda, string placa, object documentoRecebido, string descDocumento)
            {
                // The update path runs even when documentoRecebido is null, which overwrites the
                // stored document with null; only the insert path skips null.
                if(VerificaSeExisteDocumento(placa,descDocumento))
                {                    
                    AtualizaDocumento(placa,documentoRecebido,descDocumento);
                    return;
                }

                var comandoParaGravarDocumento = @"INSERT INTO OFI_RENAVE_DOCTO
							(ID,
                             PLACA,
							 DESC_DOCUMENTO,
							 DOCUMENTO_RECEBIDO, 
							 DTA_CRIACAO) 
						 VALUES 
							(:id,
                             :placa, 
							 :descDocumento, 
							 :documentoRecebido, 
							 :dataInicial)";

                // A null document is not inserted, so no sequence number is consumed for it.
                if (documentoRecebido == null)
                    return;

                
                var dataAtual = DateTime.Now.Date;
                var id = new FuncoesGerais().BuscaProximoNumero(empresa, revenda, "RENAVEDOCTO", "RENAVEDOCTO");

                DbContext.Execute(comandoParaGravarDocumento, new
                {
                    placa,
                    documentoRecebido,
                    descDocumento,
                    dataInicial = dataAtual,
                    id
                });

            }

            /// <summary>
            /// Counts rows with this plate and description; any count above zero means the pair
            /// already exists.
            /// </summary>
            public bool VerificaSeExisteDocumento(string placa, string descDocumento)
            {
                string verificaExiste = @"SELECT 
	                      Count(DESC_DOCUMENTO) 
                        FROM
	                         OFI_RENAVE_DOCTO ord 	
                        WHERE 
	                        ord.PLACA = :placa
	                    AND
	                    	ord.DESC_DOCUMENTO = :descDocumento";

                return 0 < DbContext.ObterScalar<int>(verificaExiste, new { placa, descDocumento });
            }

            /// <summary>
            /// Replaces the document and resets DTA_CRIACAO to today, which restarts its 15-day
            /// window in DeletaDocumento. Returns "" on success, or a message when no row matched.
            /// </summary>
            public string AtualizaDocumento(string placa, object documentoRecebido, string descDocumento)
            {
                var dataAtual = DateTime.Now.Date;

                var atualizaDocumento = @"update 
                                OFI_RENAVE_DOCTO 
						set 
                                DOCUMENTO_RECEBIDO = :documentoRecebido,
                                DTA_CRIACAO = :dataAtual
						WHERE 
                                PLACA = :placa
                            AND
                               DESC_DOCUMENTO = :descDocumento";

                int retorno = DbContext.Execute(atualizaDocumento,
                    new
                    {
                        placa,
                        documentoRecebido,
                        descDocumento,
                        dataAtual
                    });

                if (retorno <= 0)
                {
                    return "Não Foi Possivel Atualizar";
                }
                else
                {
                    return "";
                }
            }

            /// <summary>
            /// With a plate, deletes every document of that plate. Without one, deletes every
            /// document created before midnight 15 days ago. For example, run on the 20th, rows
            /// dated before the 5th at 00:00 are removed.
            /// </summary>
            public void DeletaDocumento(string placa = null)
            {
                string deletaDocumento = @"DELETE FROM 
                            OFI_RENAVE_DOCTO 
                        WHERE 
                            ID IN (SELECT 
                                    ID
                                  FROM 
                                    OFI_RENAVE_DOCTO";

                // The open subquery parenthesis in the base text is closed by whichever WHERE
                // clause is appended here, so one of the two branches must always run.
                if (string.IsNullOrEmpty(placa))
                {
                    deletaDocumento += " WHERE DTA_CRIACAO < :DtaCriacao)";
                }
                else
                {
                    deletaDocumento += " WHERE PLACA = :placa)";
                }

                // Both parameters are always bound even though each SQL variant uses only one of
                // them.
                DbContext.Execute(deletaDocumento, new
                {
                    DtaCriacao = DateTime.Now.PrimeiraHora().AddDays(-15),
                    placa
                });
            }
        #endregion

        #region ---> RequestRenave
        /// <summary>
        /// Sends a request to the Renave API using the branch's client certificate. Only the "REN"
        /// product flag, the target environment and error handling are decided here; the caller
        /// builds the request and owns the certificate.
        /// </summary>
        public string RequestRenave(int empresa, int revenda, string url, RestRequest request, X509Certificate2 cert, bool verificarErro = true, bool usaBilhetagem = false, string chassi = null, string placa = null)
        {
            // The product check runs before any network work, so a company without the module gets
            // FORBIDDEN instead of a remote error.
            if (!ChaveMelveLinModulo.ProdutoLiberado(empresa, "REN", false))
                throw new BeltaroException("Empresa não possui o seguinte módulo liberado: " + ModulosSistemaModulo.ObterDescricaoProduto("REN"), HTTP.FORBIDDEN);

            var client = new RestClient(EscolheAmbiente(empresa, revenda)
                + url);
            client.Timeout = -1;
            // These headers are added to the caller's RestRequest, so reusing the same request
            // object for a second call adds them again.
            request.AddHeader("Cache-Control", "no-cache");
            request.AddHeader("Accept", "application/json");
            request.AddHeader("Content-Type", "application/json");

            // ServicePointManager.SecurityProtocol is process-wide, so this line affects every
            // later connection in the process that relies on it, not only this client.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 | SecurityProtocolType.Tls13;
            client.ClientCertificates = new X509CertificateCollection() { cert };

            IRestResponse response = client.Execute(request);

            // With verificarErro false, a failed response is returned as is, and the caller must
            // inspect the body itself. With true, the handler below never returns.
            if (verificarErro && !response.IsSuccessful)
            {
                ValidaErrosCasoRequestRenaveFalhe(empresa, revenda, chassi, placa, response);
            }

            return response.Content;
        }

        /// <summary>
        /// Rollback-then-report. If a local entry with code 99 exists for the chassis or plate, it
        /// cancels billing and deletes that entry first, then maps the response to a message and
        /// throws.
        /// </summary>
        private void ValidaErrosCasoRequestRenaveFalhe(int empresa, int revenda, string chassi, string placa, IRestResponse resp)
        {
            var existeCadastro = _renaveRelatorioModulo.VerificaSeExisteCadastro(empresa, revenda, 99, chassi, placa);

            if (existeCadastro)
            {
                // Cancellation only posts in production, because ControleBilhetagem checks the
                // environment flag itself.
                ControleBilhetagem(empresa, revenda, chassi, placa, 'C', null);
                _renaveRelatorioModulo.DeletarEntradaRealizada(empresa, revenda, chassi, placa);
            }

            // Checks run in order, and the first match wins. The status 401 check comes before any
            // body check, "<body>" returns the raw HTML as the message, and an empty body or "No
            // message available" gives the generic error.
            if (resp.StatusCode.Equals(HttpStatusCode.Unauthorized)) throw new BeltaroException("Acesso não autorizado, verifique o certificado no empresa e revenda se é pfx. se for consulta o credencia!", HTTP.PRECONDITION_FAILED);
            else if (resp.Content.Contains("An invalid certificate has been provided")) throw new BeltaroException("Um certificado inválido foi fornecido.", HTTP.PRECONDITION_FAILED);
            else if (resp.Content.Contains("<body>")) throw new BeltaroException(resp.Content, HTTP.PRECONDITION_FAILED);
            else if (resp.Content.Contains("Ocorreu um erro de instabilidade")) throw new BeltaroException("Atenção! Ocorreu um erro de instabilidade nos servidores da Renave. Tente realizar novamente dentro de alguns minutos", HTTP.PRECONDITION_FAILED);
            else if (resp.Content.Contains("Para autorizar a transferência de estoque entre filiais")) throw new BeltaroException("Para autorizar a transferência de estoque entre filiais, utilize o menu Entrada de Transferência entre filiais.", HTTP.PRECONDITION_FAILED);
            else if (resp.Content.Contains("Não existe intenção de venda disponível")) throw new BeltaroException("Não é possível emitir ATPV, pois a documentação e emplacamento do veiculo já foram realizados.", HTTP.PRECONDITION_FAILED);
            else if (resp.Content.Contains("Could not open JPA EntityManager for transaction")) throw new BeltaroException("Falha na comunicação.", HTTP.PRECONDITION_FAILED);
            else if (resp.Content.Contains("E-mail do estabelecimento fora do padrão")) throw new BeltaroException("E-mail do estabelecimento fora do padrão. Verifique o Código do Cliente em [Configuração- Cadastros- Empresas e Revendas], Consulte-o e corrija o e-mail em [Faturamento- Manutenção de Clientes- Cadastro de Clientes, aba Complemento].", HTTP.PRECONDITION_FAILED);
            else if (resp.Content == "" || resp.Content.Contains("No message available")) throw new BeltaroException("Ocorreu um erro desconhecido.", HTTP.PRECONDITION_FAILED);
            else
            {
                // Anything not matched above is expected to be a JSON error whose Detalhe field
                // becomes the message.
                throw new BeltaroException(JsonConvert.DeserializeObject<RenaveErroModel>(resp.Content).Detalhe, HTTP.PRECONDITION_FAILED);
            }

        }

        #endregion ==> Fim

        #region ---> RequestDataStock
        /// <summary>
        /// Sends a request to the DataStock API with a bearer token. cadastrarEstabelecimento
        /// switches from the stock host to the registration host, and no client certificate is
        /// attached.
        /// </summary>
        public string RequestDataStock(int empresa, int revenda, string url, RestRequest request, bool cadastrarEstabelecimento = false, bool verificarErro = true, bool usaBilhetagem = false, string placa = null)
        {
            if (!ChaveMelveLinModulo.ProdutoLiberado(empresa, "REN", false))
                throw new BeltaroException("Empresa não possui o seguinte módulo liberado: " + ModulosSistemaModulo.ObterDescricaoProduto("REN"), HTTP.FORBIDDEN);

            var urlEscolhido = EscolheAmbienteDataStock(empresa, revenda);
            if (cadastrarEstabelecimento)
            {
                urlEscolhido = EscolheAmbienteCadastroDataStock(empresa, revenda);
            }

            var client = new RestClient(urlEscolhido + url);
            client.Timeout = -1;
            request.AddHeader("Cache-Control", "no-cache");
            request.AddHeader("Accept", "application/json");
            request.AddHeader("Content-Type", "application/json");

            // Every call fetches a token through ObterTokenDataStock, which contacts the token
            // host each time.
            request.AddHeader("Authorization", $"Bearer {ObterTokenDataStock(empresa, revenda)}");
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 | SecurityProtocolType.Tls13;

            var response = client.Execute(request);

            // As in RequestRenave, errors are only handled when verificarErro is true, and the
            // handler always throws.
            if (verificarErro && !response.IsSuccessful)
            {
                ValidaErrosCasoRequestDataStockFalhe(empresa, revenda, placa, response);
            }

            return response.Content;
        }

        /// <summary>
        /// Same rollback as the Renave handler, matched by plate only (chassis passed as null),
        /// followed by an ordered mapping of known texts and status codes to messages.
        /// </summary>
        private void ValidaErrosCasoRequestDataStockFalhe(int empresa, int revenda, string placa, IRestResponse resp)
        {
            var existeCadastro = _renaveRelatorioModulo.VerificaSeExisteCadastro(empresa, revenda, 99, null, placa);
            if (existeCadastro)
            {
                ControleBilhetagem(empresa, revenda, null, placa, 'C', null);
                _renaveRelatorioModulo.DeletarEntradaRealizada(empresa, revenda, null, placa);
            }

            // Ordering matters: HTML bodies, the stock-not-found text and the null-reference text
            // are checked before the 401 status. The JSON conversion case throws through
            // VerificaErroCampo, so execution never continues past it.
            if (resp.Content.Contains("<body>")) throw new BeltaroException(resp.Content, HTTP.PRECONDITION_FAILED);
            else if (resp.Content.Contains("Recurso não encontrado.Detalhe: Estoque não encontrado")) throw new BeltaroException("Estoque não encontrado. Verifique o campo EMPRESA / REVENDA no menu  [OFICINA - FICHA DE SEGUIMENTO - MANUTENÇÃO]", HTTP.PRECONDITION_FAILED);
            else if (resp.Content.Contains("Object reference not set to an instance of an object")) throw new BeltaroException("EVerifique o campo ID RENAVE no menu [OFICINA - FICHA SEGUIMENTO - MANUTENÇÂO], se estiver em branco consulte o veículo no renave aba ESTOQUE e cole o ID RENAVE. Tente novamente, caso persista entre em contato com o suporte Control Stock para verificação do campo ID RENAVE.", HTTP.PRECONDITION_FAILED);
            else if (resp.StatusCode.Equals(HttpStatusCode.Unauthorized)) throw new BeltaroException("Acesso não autorizado!", HTTP.PRECONDITION_FAILED);
            else if (resp.Content.Contains("JSON value could not be converted to Domain.Entities")) VerificaErroCampo(resp.Content);
            // Fallback for every other failure: use Message from the JSON body when present,
            // otherwise throw the raw body followed by a space and RestSharp's ErrorMessage.
            DataStockErroModel response = JsonConvert.DeserializeObject<DataStockErroModel>(resp.Content);

            if (response == null || response.Message == null)
            {
                throw new BeltaroException(resp.Content + ' ' + resp.ErrorMessage, HTTP.PRECONDITION_FAILED);
            }
            else
            {
                throw new BeltaroException(response.Message, HTTP.PRECONDITION_FAILED);
            }
        }
        #endregion

        #region --- Gerar Token DataStock
        /// <summary>
        /// Requests a new token from the token host using the fixed access key, origin and the
        /// DataStock password, and returns it with the branch, expiry and environment letter.
        /// Nothing is stored here.
        /// </summary>
        public TokenDataStock TokenDataStock(int empresa, int revenda)
        {
            // The letter is taken before the request so the saved token row records which
            // environment issued it.
            char ambiente = ObterAmbientePorLetra(empresa, revenda);

            var urlEscolhido = EscolheAmbienteTokenDataStock(empresa, revenda);

            InfoAcessoDataStock informacoesAcesso = new InfoAcessoDataStock();
            var client = new RestClient(urlEscolhido + "/api/account");
            client.Timeout = -1;
            var request = new RestRequest(Method.POST);
            request.AddJsonBody(new { 
                key = informacoesAcesso.Usuario,
                password = DadosSecretosModel.DataStockPassword,
                origin = informacoesAcesso.Origem });

            IRestResponse response = client.Execute(request);

            // A rejected login stops the flow with the server body and the transport error text
            // joined by a space.
            if (!response.IsSuccessful)
            {
                throw new BeltaroException(response.Content + ' ' + response.ErrorMessage, HTTP.PRECONDITION_FAILED);
            }
            
            // AutenticacaoDataStock supplies Token and Validade, which map to Token and
            // DataValidade of the row to persist.
            var jToken = JsonConvert.DeserializeObject<AutenticacaoDataStock>(response.Content);
          
            TokenDataStock novoToken = new TokenDataStock()
            {
                Empresa = empresa,
                Revenda = revenda,
                Token = jToken.Token,
                DataValidade = jToken.Validade,
                Ambiente = ambiente
            };

            return novoToken;
        }

        /// <summary>
        /// Fetches a new token first, then checks the stored expiry. With no stored row, the new
        /// token is inserted; if the stored expiry has passed, the row is overwritten. The new
        /// token is returned in all cases.
        /// </summary>
        public string ObterTokenDataStock(int empresa, int revenda)
        {
            var tokenCadastrado = TokenDataStock(empresa, revenda);

            string dataValidadeTokenCadastrado = @"SELECT 
	                            DTA_VALIDADE
                            FROM 
	                            VEI_TOKEN_CTRL_STOCK
	                        WHERE
	                        	EMPRESA = :empresa
	                        AND 
	                        	REVENDA = :revenda";

            // A null result means no row exists for this branch yet.
            var validade = DbContext.ObterScalar<DateTime?>(dataValidadeTokenCadastrado, new { empresa, revenda });

            if (validade == null)
            {
                InserirTokenDataStock(tokenCadastrado);
            }
            // When validade is null, the comparison is false, so a newly inserted row is not also
            // updated in the same call.
            if (DateTime.Now >= validade)
            {
                AtualizaTokenDataStock(tokenCadastrado);
            }

            var tokenTemp = (string)tokenCadastrado.Token;

            return tokenTemp;
        }

        /// <summary>
        /// Parameters bind by property name from TokenDataStock (Empresa, Revenda, Token,
        /// DataValidade, Ambiente), so renaming those properties breaks both this command and
        /// AtualizaTokenDataStock.
        /// </summary>
        public void InserirTokenDataStock(TokenDataStock tokenCadastrado)
        {
            var comandoInserir = @"INSERT INTO VEI_TOKEN_CTRL_STOCK (
                                            EMPRESA,
											REVENDA,
											TOKEN,
											DTA_VALIDADE,
											AMBIENTE
                                          )
                                   VALUES 
                                          (
                                            :Empresa,
											:Revenda,
											:Token,
                                            :DataValidade,
											:Ambiente
                                          )
";
            DbContext.Execute(comandoInserir, tokenCadastrado);
        }

        /// <summary>
        /// Overwrites token, expiry and environment for the branch's single row, keyed by Empresa
        /// and Revenda.
        /// </summary>
        public void AtualizaTokenDataStock(TokenDataStock tokenCadastrado)
        {
            var comandoAtualizar = @"update 
                                VEI_TOKEN_CTRL_STOCK 
						set 
                                TOKEN = :Token,
                                DTA_VALIDADE = :DataValidade,
                                AMBIENTE = :Ambiente
						WHERE
                                EMPRESA = :Empresa
                            AND 
                                REVENDA = :Revenda";

            DbContext.Execute(comandoAtualizar, tokenCadastrado);
        }

        /// <summary>
        /// Finds clients by CPF or CNPJ. Non-digits are stripped, so "123.456.789-09" becomes
        /// "12345678909". The CPF is compared as a number and the CNPJ as a string, and
        /// ENDERECO_MALA picks which address and e-mail columns are returned.
        /// </summary>
        public IList<InformacoesSaidaDeEstoque> ObterInformacoesClientePorDocumento(string documento)
        {
            string? documentoFormatado = null;
            if(documento != null)
            {
                documentoFormatado = RegexExtensions.Replace(documento, "[^0-9]+", "");
            }

            // Convert.ToInt64 returns 0 for a null string but throws FormatException for "", so a
            // document with no digits fails here.
            long iLcCPF = Convert.ToInt64(documentoFormatado);

            var comandoVerificaEndereco = @"SELECT ENDERECO_MALA
                                          FROM FAT_CLIENTE
                                         WHERE CLIENTE IN (SELECT CLIENTE FROM FAT_PESSOA_FISICA
                                                            WHERE CPF = :iLcCPF AND FAT_CLIENTE.CLIENTE = CLIENTE
                                                        UNION ALL
                                                           SELECT CLIENTE FROM FAT_PESSOA_JURIDICA
                                                            WHERE CGC = :documentoFormatado AND FAT_CLIENTE.CLIENTE = CLIENTE)";

            // Reads the client's mail-address preference, choosing a person row by CPF or a
            // company row by CNPJ.
            var enderecoMala = DbContext.ObterScalar<int>(comandoVerificaEndereco, new { iLcCPF, documentoFormatado });

            string consultaInformacoesClientePorDocumento = string.Empty;
            // A value of 0 or 1 selects the delivery address (ENTREGA) with the home e-mail. Any
            // other value selects the billing address (COBRANCA) with the work e-mail. Both
            // variants return person and company rows together through UNION ALL.
            if (enderecoMala == 0 || enderecoMala == 1)
            {
                consultaInformacoesClientePorDocumento += @"SELECT FC.NOME Nome,
	                             CAST(PF.CPF AS VARCHAR(11)) Documento,
                                 CASE
                                     WHEN FC.FISJUR = 'F' THEN 'CPF'
                                     WHEN FC.FISJUR = 'J' THEN 'CNPJ'
                                 END AS TipoDocumento,
                                 FC.E_MAIL_CASA Email,
                                 FC.TELEFONE AS Telefone,
		                         FC.CEP_ENTREGA Cep,
		                         FC.LOGRADOURO_ENTREGA Logradouro,
                                 FC.TIPOVIA_ENTREGA TipoVia,
		                         FC.NUMERO_ENTREGA Numero,
		                         FC.BAIRRO_ENTREGA Bairro,
                                 FC.MUNICIPIO_ENTREGA Municipio,
                                 FC.UF_ENTREGA Uf,
		                         FC.COMPLEMENTO_ENTREGA Complemento
                            FROM FAT_CLIENTE FC
                      INNER JOIN FAT_PESSOA_FISICA PF ON (FC.CLIENTE = PF.CLIENTE)
                           WHERE PF.CPF = :iLcCPF
                       UNION ALL
                          SELECT FC.NOME Nome,
	                             PJ.CGC Documento,
                                 CASE
                                     WHEN FC.FISJUR = 'F' THEN 'CPF'
                                     WHEN FC.FISJUR = 'J' THEN 'CNPJ'
                                 END AS TipoDocumento,
                                 FC.E_MAIL_CASA Email,
                                 FC.TELEFONE AS Telefone,
		                         FC.CEP_ENTREGA Cep,
		                         FC.LOGRADOURO_ENTREGA Logradouro,
                                 FC.TIPOVIA_ENTREGA TipoVia,
		                         FC.NUMERO_ENTREGA Numero,
		                         FC.BAIRRO_ENTREGA Bairro,
                                 FC.MUNICIPIO_ENTREGA Municipio,
                                 FC.UF_ENTREGA Uf,
		                         FC.COMPLEMENTO_ENTREGA Complemento
                            FROM FAT_CLIENTE FC
                      INNER JOIN FAT_PESSOA_JURIDICA PJ ON (FC.CLIENTE = PJ.CLIENTE)
                           WHERE PJ.CGC = :documentoFormatado";
            }
            else
            {
                consultaInformacoesClientePorDocumento += @"SELECT FC.NOME Nome,
	                             CAST(PF.CPF AS VARCHAR(11)) Documento,
                                 CASE
                                     WHEN FC.FISJUR = 'F' THEN 'CPF'
                                     WHEN FC.FISJUR = 'J' THEN 'CNPJ'
                                 END AS TipoDocumento,
                                 FC.E_MAIL_TRABALHO Email,
                                 FC.TELEFONE AS Telefone,
		                         FC.CEP_COBRANCA Cep,
		                         FC.LOGRADOURO_COBRANCA Logradouro,
		                         FC.TIPOVIA_COBRANCA TipoVia,
		                         FC.NUMERO_COBRANCA Numero,
		                         FC.BAIRRO_COBRANCA Bairro,
                                 FC.MUNICIPIO_COBRANCA Municipio,
                                 FC.UF_COBRANCA Uf,
		                         FC.COMPLEMENTO_COBRANCA Complemento
                            FROM FAT_CLIENTE FC
                      INNER JOIN FAT_PESSOA_FISICA PF ON (FC.CLIENTE = PF.CLIENTE)
                           WHERE PF.CPF = :iLcCPF
                       UNION ALL
                          SELECT FC.NOME Nome,
	                             PJ.CGC Documento,
                                 CASE
                                     WHEN FC.FISJUR = 'F' THEN 'CPF'
                                     WHEN FC.FISJUR = 'J' THEN 'CNPJ'
                                 END AS TipoDocumento,
                                 FC.E_MAIL_TRABALHO Email,
                                 FC.TELEFONE AS Telefone,
		                         FC.CEP_COBRANCA Cep,
		                         FC.LOGRADOURO_COBRANCA Logradouro,
		                         FC.TIPOVIA_COBRANCA TipoVia,
		                         FC.NUMERO_COBRANCA Numero,
		                         FC.BAIRRO_COBRANCA Bairro,
                                 FC.MUNICIPIO_COBRANCA Municipio,
                                 FC.UF_COBRANCA Uf,
		                         FC.COMPLEMENTO_COBRANCA Complemento
                            FROM FAT_CLIENTE FC
                      INNER JOIN FAT_PESSOA_JURIDICA PJ ON (FC.CLIENTE = PJ.CLIENTE)
                           WHERE PJ.CGC = :documentoFormatado";
            }

            // Both parameters are bound, one for the person half of the query and one for the
            // company half, so a document can return rows from either half.
            return DbContext.ObterLista<InformacoesSaidaDeEstoque>(consultaInformacoesClientePorDocumento, new { iLcCPF, documentoFormatado });
        }

        /// <summary>
        /// Same address and e-mail selection as ObterInformacoesClientePorDocumento, keyed by
        /// client code; the UNION ALL returns the person row or the company row of that client.
        /// </summary>
        public IList<InformacoesSaidaDeEstoque> ObterInformacoesClientePorCodigo(int cliente)
        {
            var comandoVerificaEndereco = @"SELECT ENDERECO_MALA
                                          FROM FAT_CLIENTE
                                         WHERE CLIENTE = :cliente";

            var enderecoMala = DbContext.ObterScalar<int>(comandoVerificaEndereco, new { cliente });

            string consultaInformacoesClientePorDocumento = string.Empty;
            if (enderecoMala == 0 || enderecoMala == 1)
            {
                consultaInformacoesClientePorDocumento += @"SELECT FC.NOME Nome,
	                             CAST(PF.CPF AS VARCHAR(11)) Documento,
                                 CASE
                                     WHEN FC.FISJUR = 'F' THEN 'CPF'
                                     WHEN FC.FISJUR = 'J' THEN 'CNPJ'
                                 END AS TipoDocumento,
                                 FC.E_MAIL_CASA Email,
                                 FC.TELEFONE AS Telefone,
		                         FC.CEP_ENTREGA Cep,
		                         FC.LOGRADOURO_ENTREGA Logradouro,
                                 FC.TIPOVIA_ENTREGA TipoVia,
		                         FC.NUMERO_ENTREGA Numero,
		                         FC.BAIRRO_ENTREGA Bairro,
                                 FC.MUNICIPIO_ENTREGA Municipio,
                                 FC.UF_ENTREGA Uf,
		                         FC.COMPLEMENTO_ENTREGA Complemento
                            FROM FAT_CLIENTE FC
                      INNER JOIN FAT_PESSOA_FISICA PF ON (FC.CLIENTE = PF.CLIENTE)
                           WHERE PF.CLIENTE = :cliente
                       UNION ALL
                          SELECT FC.NOME Nome,
	                             PJ.CGC Documento,
                                 CASE
                                     WHEN FC.FISJUR = 'F' THEN 'CPF'
                                     WHEN FC.FISJUR = 'J' THEN 'CNPJ'
                                 END AS TipoDocumento,
                                 FC.E_MAIL_CASA Email,
                                 FC.TELEFONE AS Telefone,
		                         FC.CEP_ENTREGA Cep,
		                         FC.LOGRADOURO_ENTREGA Logradouro,
                                 FC.TIPOVIA_ENTREGA TipoVia,
		                         FC.NUMERO_ENTREGA Numero,
		                         FC.BAIRRO_ENTREGA Bairro,
                                 FC.MUNICIPIO_ENTREGA Municipio,
                                 FC.UF_ENTREGA Uf,
		                         FC.COMPLEMENTO_ENTREGA Complemento
                            FROM FAT_CLIENTE FC
                      INNER JOIN FAT_PESSOA_JURIDICA PJ ON (FC.CLIENTE = PJ.CLIENTE)
                           WHERE PJ.CLIENTE = :cliente";
            }
            else
            {
                consultaInformacoesClientePorDocumento += @"SELECT FC.NOME Nome,
	                             CAST(PF.CPF AS VARCHAR(11)) Documento,
                                 CASE
                                     WHEN FC.FISJUR = 'F' THEN 'CPF'
                                     WHEN FC.FISJUR = 'J' THEN 'CNPJ'
                                 END AS TipoDocumento,
                                 FC.E_MAIL_TRABALHO Email,
                                 FC.TELEFONE AS Telefone,
		                         FC.CEP_COBRANCA Cep,
		                         FC.LOGRADOURO_COBRANCA Logradouro,
		                         FC.TIPOVIA_COBRANCA TipoVia,
		                         FC.NUMERO_COBRANCA Numero,
		                         FC.BAIRRO_COBRANCA Bairro,
                                 FC.MUNICIPIO_COBRANCA Municipio,
                                 FC.UF_COBRANCA Uf,
		                         FC.COMPLEMENTO_COBRANCA Complemento
                            FROM FAT_CLIENTE FC
                      INNER JOIN FAT_PESSOA_FISICA PF ON (FC.CLIENTE = PF.CLIENTE)
                           WHERE PF.CLIENTE = :cliente
                       UNION ALL
                          SELECT FC.NOME Nome,
	                             PJ.CGC Documento,
                                 CASE
                                     WHEN FC.FISJUR = 'F' THEN 'CPF'
                                     WHEN FC.FISJUR = 'J' THEN 'CNPJ'
                                 END AS TipoDocumento,
                                 FC.E_MAIL_TRABALHO Email,
                                 FC.TELEFONE AS Telefone,
		                         FC.CEP_COBRANCA Cep,
		                         FC.LOGRADOURO_COBRANCA Logradouro,
		                         FC.TIPOVIA_COBRANCA TipoVia,
		                         FC.NUMERO_COBRANCA Numero,
		                         FC.BAIRRO_COBRANCA Bairro,
                                 FC.MUNICIPIO_COBRANCA Municipio,
                                 FC.UF_COBRANCA Uf,
		                         FC.COMPLEMENTO_COBRANCA Complemento
                            FROM FAT_CLIENTE FC
                      INNER JOIN FAT_PESSOA_JURIDICA PJ ON (FC.CLIENTE = PJ.CLIENTE)
                           WHERE PJ.CLIENTE = :cliente";
            }

            return DbContext.ObterLista<InformacoesSaidaDeEstoque>(consultaInformacoesClientePorDocumento, new { cliente });
        }

        #endregion <= Fim Gerar Token DataStock

        /// <summary>
        /// Scheduled job: for each company/branch that has a Renave certificate, runs
        /// RenaveUsadoModulo.GravacaoCRLV in sequence. An exception from one pair stops the
        /// remaining pairs.
        /// </summary>
        public void ExecucaoServicoRenave()
        {
            var empresaRevendas = gerRevendaModulo.ObterEmpresaRevendaQuePossuiCertificadoRenave();
            var serv = new RenaveUsadoModulo();
            foreach (var empresaRevenda in empresaRevendas)
            {
                serv.GravacaoCRLV(empresaRevenda.Empresa, empresaRevenda.Revenda, null);
            }
        }

        /// <summary>
        /// Same loop as ExecucaoServicoRenave, sending the transfer invoice key for each branch
        /// with a Renave certificate; one failure stops the rest.
        /// </summary>
        public void ExecucaoServicoEnviaChave()
        {
            var empresaRevendas = gerRevendaModulo.ObterEmpresaRevendaQuePossuiCertificadoRenave();
            var serv = new RenaveUsadoModulo();
            foreach (var empresaRevenda in empresaRevendas)
            {
                serv.EnviaChaveDaNotaTransferencia(empresaRevenda.Empresa, empresaRevenda.Revenda);
            }
        }

        #region --> Renave/Dataestock
        /// <summary>
        /// Keeps only entries with a plate and maps each with EstoqueRegistrado. Each mapped entry
        /// runs several database lookups.
        /// </summary>
        public List<MostrarEstoque> CarregaEstoqueUsado(int empresa, int revenda, List<ConsultaEstoqueRetorno> estoqueRetornos)
        {
            var estoqueUsado = new List<MostrarEstoque>();

            foreach (ConsultaEstoqueRetorno est in estoqueRetornos)
            {
                if (est.Placa != null)
                {
                    estoqueUsado.Add(EstoqueRegistrado(empresa, revenda, est));
                }
            }
            return estoqueUsado;
        }

        /// <summary>
        /// Complement of CarregaEstoqueUsado for new vehicles: a chassis but no plate. Entries with
        /// neither are left out of both lists.
        /// </summary>
        public List<MostrarEstoque> CarregaEstoqueZero(int empresa, int revenda, List<ConsultaEstoqueRetorno> estoqueRetornos)
        {
            var estoqueZero = new List<MostrarEstoque>();

            foreach (ConsultaEstoqueRetorno est in estoqueRetornos)
            {
                if (est.Chassi != null && est.Placa == null)
                {
                    estoqueZero.Add(EstoqueRegistrado(empresa, revenda, est));
                }
            }
            return estoqueZero;
        }


        /// <summary>
        /// Returns the ATPV send date as dd/MM/yyyy, or "n/a" when the column is NULL or no capa
        /// row has this id.
        /// </summary>
        public string ObterEnvioAtpv(int idRenave)
        {
            string obterDataEnvioAtpv = @"SELECT 
	                            DATA_ENVIO_ATPV 
                            FROM 
	                            OFI_RENAVE_CAPA orc 
                            WHERE 
	                            ID_RENAVE = :idRenave";

            DateTime? data = DbContext.ExecuteScalar<DateTime?>(obterDataEnvioAtpv, new { idRenave });

            if (data == null)
            {
                return "n/a";
            }
            else
            {
                return data.Value.ToString("dd/MM/yyyy");
            }
        }

        /// <summary>
        /// The optional filter checks the vehicle in VEI_VEICULO by chassis. Only 'S' counts
        /// as unfinished, and no row reads as 'N'.
        /// </summary>
        public bool VerificaSeChassiEInacabado(string chassi, int empresa, int revenda, string veiculo = null)
        {
            string verificaSeChassiEInacabado = @"SELECT
	                           VEI_INACABADO
                            FROM
	                            OFI_FICHA_SEGUIMENTO ofs 
                            WHERE
	                            ofs.CHASSI = :chassi
	                        AND
	                        	ofs.EMPRESA = :empresa
	                        AND
	                        	ofs.REVENDA = :revenda";

            // The EXISTS filter is appended only for a non-empty veiculo. The parameter is always
            // bound, and without the filter it is simply unused.
            if (!string.IsNullOrEmpty(veiculo))
            {
                verificaSeChassiEInacabado += @" and EXISTS (SELECT 1 FROM VEI_VEICULO VV WHERE VV.CHASSI = ofs.CHASSI AND VV.VEICULO = :veiculo) ";
            }

            // Reads VEI_INACABADO as a nullable char; null becomes 'N', so only an explicit 'S'
            // returns true.
            return DbContext.ObterScalar<char?>(verificaSeChassiEInacabado, new { chassi, empresa, revenda, veiculo }).GetValueOrDefault('N') == 'S';
        }

        /// <summary>
        /// Returns "" when the branch does not use the stock approval process. Otherwise it returns
        /// "PENDENTE" for state 'P' and "CONFIRMADA" for any other state, replaced by "CANCELADA"
        /// when the entry or the exit was cancelled.
        /// </summary>
        public string SituacaoProcessamento(int empresa, int revenda, ConsultaEstoqueRetorno est)
        {
            string retorno = "";
            if (gerRevendaModulo.VerificaSeUtilizaProcessoAprovacao(empresa, revenda, EnumRenaveZeroUsado.ESTOQUE.ObterDescricao()))
            {
                // est.Id must have a value here; a null Id throws before the approval lookup.
                retorno = this.processoAprovacaoModulo.VerificarSituacaoPeloIdRenave(empresa, revenda, est.Id.Value) == 'P' ? "PENDENTE" : "CONFIRMADA";
            }
            // The cancellation override applies only after an approval state was set, so branches
            // without the approval process never show "CANCELADA".
            if (!string.IsNullOrEmpty(retorno))
            {
                if (est.CancelamentoEstoque != null)
                {
                    retorno = "CANCELADA";
                }
                if (est.SaidaEstoque != null && est.SaidaEstoque.CancelamentoSaidaEstoque != null)
                {
                    retorno = "CANCELADA";
                }
            }

            return retorno;
        }

        /// <summary>
        /// Converts the tri-state flag: true gives "SIM", false gives "NÃO", and null gives "n/a".
        /// </summary>
        public string InacabadoNoPrimeiroEstoque(ConsultaEstoqueRetorno est)
        {
            string valor = "n/a";

            if (est.InacabadoNoPrimeiroEstoque == true)
            {
                valor = "SIM";
            }
            else if (est.InacabadoNoPrimeiroEstoque == false)
            {
                valor = "NÃO";
            }
            return valor;
        }

        /// <summary>
        /// This accessor and the ones below are null-safe. Each returns null when the enclosing
        /// object is absent, so EstoqueRegistrado can turn null into "n/a".
        /// </summary>
        public DateTime? DataSaida(ConsultaEstoqueRetorno est)
        {
            DateTime? dataSaida = null;

            if (est.SaidaEstoque != null)
            {
                dataSaida = est.SaidaEstoque.DataHora;
            }

            return dataSaida;
        }

        /// <summary>
        /// Returns the exit reason text, or null when there is no exit or no reason.
        /// </summary>
        public string DescricaoMotivo(ConsultaEstoqueRetorno est)
        {
            string? motivo = null;

            if (est.SaidaEstoque != null)
            {
                if (est.SaidaEstoque.Motivo != null)
                {
                    motivo = est.SaidaEstoque.Motivo;
                }
            }

            return motivo;
        }
        public DateTime? DataNotaSaida(ConsultaEstoqueRetorno est)
        {
            DateTime? dataNotaSaida = null;
            if (est.SaidaEstoque != null)
            {
                if (est.SaidaEstoque.DataHoraEnvioNotaFiscalSaida.HasValue)
                {
                    dataNotaSaida = est.SaidaEstoque.DataHoraEnvioNotaFiscalSaida;
                }
            }
            return dataNotaSaida;
        }
        public DateTime? DataHoraCancelamentoSaidaEstoque(ConsultaEstoqueRetorno est)
        {
            DateTime? dataCancelamentoSaida = null;
            if (est.SaidaEstoque != null)
            {
                if (est.SaidaEstoque.CancelamentoSaidaEstoque != null)
                {
                    dataCancelamentoSaida = est.SaidaEstoque.CancelamentoSaidaEstoque.DataHoraCancelamentoSaidaEstoque;
                }
            }
            return dataCancelamentoSaida;
        }
        private DateTime? DataCancelamentoEntrada(ConsultaEstoqueRetorno est)
        {
            DateTime? dataCancelamentoEntrada = null;
            if (est.CancelamentoEstoque != null)
            {
                if (est.CancelamentoEstoque.DataHoraCancelamentoEstoque.HasValue)
                {
                    dataCancelamentoEntrada = est.CancelamentoEstoque.DataHoraCancelamentoEstoque;
                }
            }
            return dataCancelamentoEntrada;
        }

        private DateTime? DataHoraEnvioNotaFiscalEntrada(ConsultaEstoqueRetorno est)
        {
            DateTime? dataEnvioNotaEntrada = null;
            if (est.EntradaEstoque != null)
            {
                if (est.EntradaEstoque.DataHoraEnvioNotaFiscalEntrada.HasValue)
                {
                    dataEnvioNotaEntrada = est.EntradaEstoque.DataHoraEnvioNotaFiscalEntrada;
                }
            }
            return dataEnvioNotaEntrada;
        }
        /// <summary>
        /// Builds one display row. Each date is formatted as dd/MM/yyyy or shown as "n/a". The exit
        /// reason has underscores replaced and " ESTABELECIMENTO" removed, so "A_B_ESTABELECIMENTO"
        /// becomes "A B". Each row also queries the database for the unfinished flag, the approval
        /// state and the ATPV date.
        /// </summary>
        public MostrarEstoque EstoqueRegistrado(int empresa, int revenda, ConsultaEstoqueRetorno est)
        {
            // DataEntrada calls DataHora.Value whenever EntradaEstoque is present, so it requires
            // that date to be set. The date helpers are called twice per field, once to test for
            // null and once to format.
            MostrarEstoque estoqueRegistrado = new MostrarEstoque
            {
                Id = est.Id,
                TipoCrv = est.TipoCrv,
                Estado = est.Estado,
                CodigoSegurancaCrv = est.CodigoSegurancaCrv,
                NumeroCrv = est.NumeroCrv,
                Placa = est.Placa,
                Renavam = est.Renavam,
                Chassi = est.Chassi,
                DataEntrada = est.EntradaEstoque != null ? est.EntradaEstoque.DataHora.Value.ToString("dd/MM/yyyy") : "n/a",
                DataHoraEnvioNotaFiscalEntrada = DataHoraEnvioNotaFiscalEntrada(est) == null ? "n/a" : DataHoraEnvioNotaFiscalEntrada(est).Value.ToString("dd/MM/yyyy"),
                DataCancelamentoEntrada = DataCancelamentoEntrada(est) == null ? "n/a" : DataCancelamentoEntrada(est).Value.ToString("dd/MM/yyyy"),
                DataSaida = DataSaida(est) == null ? "n/a" : DataSaida(est).Value.ToString("dd/MM/yyyy"),
                DataHoraEnvioNotaFiscalSaida = DataNotaSaida(est) == null ? "n/a" : DataNotaSaida(est).Value.ToString("dd/MM/yyyy"),
                DataHoraCancelamentoSaidaEstoque = DataHoraCancelamentoSaidaEstoque(est) == null ? "n/a" : DataHoraCancelamentoSaidaEstoque(est).Value.ToString("dd/MM/yyyy"),
                MotivoSaida = DescricaoMotivo(est) != null ? DescricaoMotivo(est).Replace("_", " ").Replace(" ESTABELECIMENTO", "") : "n/a",
                Situacao = VerificaSeChassiEInacabado(est.Chassi, empresa, revenda, null) ? "INACABADO" : "ACABADO",
                SituacaoAprovacao = this.SituacaoProcessamento(empresa, revenda, est),
                DataEnvioAtpv = ObterEnvioAtpv((int)est.Id),
                InacabadoPrimeiroEstoque = InacabadoNoPrimeiroEstoque(est),
            };

            return estoqueRegistrado;
        }
        #endregion
    }
}
