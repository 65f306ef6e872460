/*
 * Reads single client facts from FAT_CLIENTE and its related tables, and checks a client record
 * before it is saved. The lookups pass bind parameters to DbContext and return a model, a scalar
 * or a flag. ValidaDadosClienteGeral is the validation entry point: the required fields, then the
 * delivery and billing CEPs, then the discount limit, and finally the Drabetix data when
 * MarcaUsoDrabetix is true. Rule violations become BeltaroException with status 412. Some helpers
 * throw at the first problem, while the Drabetix path collects every message in a list and throws
 * once with the list formatted by FormataListaCampos.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Atendimentos;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data;
using Microsoft.IdentityModel.Tokens;
using System.Linq;
using System.Text.RegularExpressions;

namespace MelveLin.Faturamento.Modulo
{
    public partial class FatClienteModulo : BaseModulo
    {
        /// <summary>
        /// Loads the interview answers (media, preferred vehicles, attributes) for one client. The
        /// filter on DTA_ENTREVISTA_CONS_RENNOTIA means a client whose interview date was never
        /// recorded yields no row.
        /// </summary>
        public RetornaRegistrosStarclassModel RetornaRegistroClienteStarclass(int cliente)
        {
            #region SQL
            string wsql = @" SELECT 
                            MIDIA_TV_RENNOTIA AS MidiaTvRennotia,
                            MIDIA_INTERNET_RENNOTIA AS MidiaInternetRennotia,
                            MIDIA_REVISTAS_RENNOTIA AS MidiaRevistasRennotia,
                            MIDIA_JORNAIS_RENNOTIA AS MidiaJornaisRennotia,
                            MIDIA_RADIO_RENNOTIA AS MidiaRadioRennotia,
                            MIDIA_OUTROS_RENNOTIA AS MidiaOutrosRennotia,
                            MIDIA_OUTROS_DESC_RENNOTIA AS MidiaOutrosDescRennotia,
                            OBS_ENTREVISTA_CONS_RENNOTIA AS ObsEntrevistaConsRennotia,
                            VEI_PREFERIDO_SEDAN AS VeiPreferidoSedan,
                            VEI_PREFERIDO_AMG AS VeiPreferidoAmg,
                            VEI_PREFERIDO_ALLROAD AS VeiPreferidoAllroad,
                            VEI_PREFERIDO_ROADSTER AS VeiPreferidoRoadster,
                            VEI_PREFERIDO_COUPE AS VeiPreferidoCoupe,
                            VEI_PREFERIDO_SPORTOURER AS VeiPreferidoSportourer,
                            ATRIBUTO_ESTILO AS AtributoEstilo,
                            ATRIBUTO_DESEMPENHO AS AtributoDesempenho,
                            ATRIBUTO_DESIGN AS AtributoDesign,
                            ATRIBUTO_CONFORTO AS AtributoConforto,
                            ATRIBUTO_PRECO AS AtributoPreco,
                            ATRIBUTO_SEGURANCA AS AtributoSeguranca,
                            ATRIBUTO_OUTROS AS AtributoOutros,
                            ATRIBUTO_OUTROS_DESC AS AtributoOutrosDesc,
                            DTA_ENTREVISTA_CONS_RENNOTIA AS DtaEntrevistaConsRennotia
                        FROM FAT_CLIENTE
                        WHERE CLIENTE = :cliente
                            AND DTA_ENTREVISTA_CONS_RENNOTIA IS NOT NULL";
            #endregion

            // The anonymous object supplies the :cliente bind variable. Column aliases match the
            // model's property names so the mapper can fill them.
            return DbContext.Obter<RetornaRegistrosStarclassModel>(wsql, new { cliente = cliente });
        }

        /// <summary>
        /// The three field lists are filled only when the parameter check says this client type has
        /// required fields for the given empresa and revenda. Otherwise the model is returned with
        /// its lists left at their defaults.
        /// </summary>
        public CamposObrigatoriosClienteModel ObtemCamposObrigatorios(int empresa, int revenda, char tipoCliente)
        {
            var camposCliente = new CamposObrigatoriosClienteModel();
            var camposObrigatoriosModulo = new FatCamposObrigatoriosModulo();
            // Returns whether the tipoCliente has mandatory fields configured for this
            // empresa/revenda pair. The `== true` comparison is the only branch that loads field
            // lists.
            var verificaClienteObrigatorio = new FatParametroModulo().VerificaTipoClienteObr(empresa, revenda, tipoCliente);
            if (verificaClienteObrigatorio == true)
            {
                // Each call reads the mandatory columns configured for one table. The table names
                // are passed as literal strings and must match the configuration entries.
                camposCliente.CamposFatCli = camposObrigatoriosModulo.VerificaCamposObr("FAT_CLIENTE");
                camposCliente.CamposPesFis = camposObrigatoriosModulo.VerificaCamposObr("FAT_PESSOA_FISICA");
                camposCliente.CamposPesJur = camposObrigatoriosModulo.VerificaCamposObr("FAT_PESSOA_JURIDICA");
            }

            return camposCliente;
        }

        /// <summary>
        /// Picks the minimum IRRF withholding amount for a sale. The client's own value wins when
        /// it is positive; otherwise the caller's default is returned.
        /// </summary>
        public decimal? ValorMinimoReterIrrfFatCliente(decimal? valMinimoReterIrrf, DadosClienteAtendimentoBalcao dadosCliente)
        {
            var wsql = @"select VAL_MINIMO_RETER_IRRF_CLI from FAT_CLIENTE where CLIENTE = :Cliente";
            // dadosCliente is used directly as the parameter object, so it must expose a Cliente
            // property for :Cliente.
            var valMinimoReterIrrfCli = DbContext.ObterScalar<decimal?>(wsql, dadosCliente);

            // A lifted comparison: a null or non-positive client value fails the test. Example:
            // 250 returns 250, while null or 0 falls through to valMinimoReterIrrf.
            if (valMinimoReterIrrfCli > 0)
            {
                return valMinimoReterIrrfCli;
            }
            else
            {
                return valMinimoReterIrrf;
            }
        }

        /// <summary>
        /// Returns any single FAT_CLIENTE column, chosen by name at run time, as a string.
        /// </summary>
        public string ObterParametroCliente(int cliente, string parametro)
        {
            // The column name is spliced into the SQL text because bind variables cannot stand for
            // column names. The pattern only accepts one identifier: a letter or underscore, then
            // letters, digits or underscores. "RETER_IR" passes, while "NOME, CPF" fails on the
            // comma and space. A null parametro is tested as an empty string, so it fails too. The
            // 100 ms timeout bounds the match.
            if (!Regex.IsMatch(parametro ?? "", @"^[A-Za-z_][A-Za-z0-9_]*$", RegexOptions.None, TimeSpan.FromMilliseconds(100)))
                throw new BeltaroException("Parâmetro de cliente inválido.", statusCode: 412);

            var wsql = @"Select " + parametro + " from FAT_CLIENTE where CLIENTE = :cliente";

            return DbContext.ExecuteScalar<string>(wsql, new { cliente = cliente });
        }

        /// <summary>
        /// Only the exact uppercase value "S" counts as blocked. "N", lowercase "s" or a null
        /// column all return false.
        /// </summary>
        public bool ClienteBloqueadoParaDesconto(int cliente)
        {
            var wsql = @"Select BLOQUEADO_PARA_DESCONTO from FAT_CLIENTE
                         where CLIENTE = :cliente";

            return DbContext.ExecuteScalar<string>(wsql, new { cliente = cliente }) == "S";
        }

        /// <summary>
        /// Returns the client's number and name with its CNPJ and CPF. The two LEFT OUTER JOINs
        /// keep the row when the client has only a legal-entity record or only a natural-person
        /// record, leaving the other document empty. The optional transaction lets the read run
        /// inside the caller's open transaction.
        /// </summary>
        public DadosFornecedoresRennotia BuscaClientesParametrosRENNOTIA(int cliente, IDbTransaction transaction = null)
        {
            return DbContext.Obter<DadosFornecedoresRennotia>(@"SELECT FAT_CLIENTE.CLIENTE Cliente,
                                                                   FAT_PESSOA_JURIDICA.CGC Cnpj,
                                                                   FAT_PESSOA_FISICA.CPF Cpf,
                                                                   FAT_CLIENTE.NOME Nome
                                                              from FAT_CLIENTE
                                                              LEFT OUTER JOIN FAT_PESSOA_JURIDICA ON (FAT_CLIENTE.CLIENTE = FAT_PESSOA_JURIDICA.CLIENTE) 
                                                              LEFT OUTER JOIN FAT_PESSOA_FISICA ON (FAT_CLIENTE.CLIENTE = FAT_PESSOA_FISICA.CLIENTE)
                                                             where FAT_CLIENTE.CLIENTE = :cliente", new { cliente = cliente }, transaction);
        }

        /// <summary>
        /// Returns the raw RETER_IR flag text without interpreting it; the optional transaction
        /// works as in the lookup above.
        /// </summary>
        public string ObterReterIr(int cliente, IDbTransaction transaction = null)
        {
            return DbContext.Obter<string>("select RETER_IR from FAT_CLIENTE where CLIENTE = :cliente", new
            {
                cliente
            }, transaction);
        }

        /// <summary>
        /// Gathers the client's tax and location settings used when an OS is closed. The query
        /// joins FAT_CLIENTE to FAT_CATEGORIA_CLIENTE with a plain WHERE equality, so a client
        /// whose CATEGORIA has no matching category row returns no row.
        /// </summary>
        public ClienteFechamentoOsModel ConsultaClienteFechamentoOs(int empresa, int revenda, int cliente)
        {
            // SQL fragment for the IsentarInss column, built from ISENTAR_ISS. A client marked 'S'
            // still reads 'N' when FAT_CLIENTE_MUNICIPIO holds an 'N' row for the municipality of
            // the dealer's own CEP. That municipality is found through GER_REVENDA (empresa,
            // revenda) and then FAT_CEP. In every other case the client's flag is returned as
            // stored. The trailing comma lets the fragment sit between two select-list items.
            var isentarInss =   @"case when (FC.ISENTAR_ISS = 'S') and                                                       
                                             Exists(select 1                                                                    
                                                      from FAT_CLIENTE_MUNICIPIO FCM                                            
                                                           inner join (select EMPRESA, REVENDA, CEP                             
                                                                         from GER_REVENDA) GRE                                  
                                                                           on (GRE.EMPRESA = :empresa     
                                                                           and GRE.REVENDA = :revenda)
                                                           inner join (select CEP, COD_MUNICIPIO                                
                                                                         from FAT_CEP) FCP                                      
                                                                           on (FCP.CEP           = GRE.CEP                      
                                                                           and FCP.COD_MUNICIPIO = FCM.COD_MUNICIPIO)           
                                                     where FCM.CLIENTE     = FC.CLIENTE                                         
                                                       and FCM.ISENTAR_ISS = 'N')                                             
                                        then 'N'                                                                              
                                        else FC.ISENTAR_ISS                                                                     
                                    end IsentarInss, ";
            // One anonymous object feeds :empresa and :revenda inside the fragment and :cliente in
            // the outer query.
            var parameters = new { empresa, revenda, cliente };
            // Municipio and Uf come from the delivery address when ENDERECO_MALA is 1, and from
            // the billing address for any other value, including null.
            var wSql = @"
                        select FC.FISJUR Fisjur,   
                                " + isentarInss + $@"
                                       FC.ICMS_COMO_DESCONTO IcmsComoDesconto, 
                                       FC.RETER_INSS ReterInss, 
                                       FC.RETER_IR ReterIr, 
                                       FC.CATEGORIA Categoria, 
                                       case WHEN FC.ENDERECO_MALA = 1 
                                            then FC.MUNICIPIO_ENTREGA 
                                            ELSE FC.MUNICIPIO_COBRANCA     
                                       end Municipio,            
                                       case WHEN FC.ENDERECO_MALA = 1 
                                            then FC.UF_ENTREGA 
                                            ELSE FC.UF_COBRANCA     
                                       end  Uf, 
                                       FC.PCT_ISSQN_RETIDO PctIssqnRetido, 
                                       FCC.SOMA_IPI_BASE_ICMS_CALC_ST SomaIpiBaseIcmsCalcSt, 
                                       FC.RETEM_PIS_COFINS RetemPisCofins, 
                                       FC.VAL_MINIMO_RETER_IRRF_CLI ValMinimoReterIrrfCli, 
                                       FC.CODIGOS_PAGTO_IR_REINF CodigosPagtoIrReinf, 
                                       FC.CODIGOS_PAGTO_PCC_REINF CodigosPagtoPccReinf 
                                 from FAT_CLIENTE FC, FAT_CATEGORIA_CLIENTE FCC
		                         where FC.CLIENTE = :cliente
                                   and FCC.CATEGORIA = FC.CATEGORIA ";

            return DbContext.Obter<ClienteFechamentoOsModel>(wSql, parameters);
        }

        /// <summary>
        /// Looks up other clients that already use the given phone or mobile numbers. It returns a
        /// confirmation prompt listing them, or an empty string when none are found. An empty
        /// result is the signal that no warning is needed.
        /// </summary>
        public string TelefonesCadastrados(int DddTelefone, int Telefone, int DddCelular, int Celular, int Cliente)
        {
            string telefones = FuncoesGerais.ProcuraTelefones(DddTelefone, Telefone, DddCelular, Celular, Cliente);

            if (telefones.IsNullOrEmpty() == false)
            {
                // The found entries are placed between brackets on their own line. The final
                // question is meant to let the user proceed despite the duplicate.
                return string.Format("Telefone Informado está Cadastrado para Cliente\r\n[{0}]\r\nProsseguir mesmo assim?", telefones);
            }

            return "";
        }


        /// <summary>
        /// Same pattern as the phone check, for the home and work e-mail addresses. It returns the
        /// prompt text, or an empty string when neither address is found on another client.
        /// </summary>
        public string EmailsCadastrados(string EmailCasa, string EmailTrabalho, int Cliente)
        {
            string EMails = FuncoesGerais.ProcuraEMail(EmailCasa, EmailTrabalho, Cliente);
            if (EMails.IsNullOrEmpty() == false)
            {
                return string.Format("Email informado está cadastrado para o cliente\r\n[{0}]\r\nProsseguir mesmo assim?", EMails);
            }

            return "";
        }

        /// <summary>
        /// The query is run only when Marca is "NISS". Any positive UTILIZA_DRABETIX_DI value counts
        /// as enabled. The request object must expose Empresa and Revenda for the bind variables.
        /// </summary>
        private bool MarcaUsoDrabetix(FatClienteRequestModel request)
        {
            const string sql = @"SELECT  NP.UTILIZA_DRABETIX_DI
                                                        FROM    NIS_PARAMETRO NP
                                                        WHERE   NP.EMPRESA = :Empresa
                                                        AND     NP.REVENDA = :Revenda";

            // Marca is compared with string.Equals, which is case-sensitive. Any other value
            // returns false without touching the database.
            if (Marca.Equals("NISS"))
                return DbContext.ExecuteScalar<int>(sql, request) > 0;

            return false;
        }

        /// <summary>
        /// Appends messages for one DDD/number pair instead of throwing. A missing DDD gives the
        /// "vazio" message. A DDD outside 1..100 (Enumerable.Range(1, 100)) gives the "Invalido"
        /// message. The number check runs independently of the DDD result.
        /// </summary>
        private static void DddTelValido(int? ddd, long? tel, string campo, List<string> camposEmBranco)
        {
            const string error1 = "DDD {0} vazio";
            const string error2 = "DDD {0} Invalido";
            const string error3 = "Número {0} excedeu o limite de caracteres";

            if (!ddd.HasValue) camposEmBranco.Add(string.Format(error1, campo));
            else if (!Enumerable.Range(1, 100).Contains(ddd.Value)) camposEmBranco.Add(string.Format(error2, campo));

            // A null number is treated as 0 and passes. Only numbers longer than nine characters
            // are flagged, so 1234567890 (ten digits) adds the limit message and 987654321 does
            // not.
            if ((tel ?? 0).ToString().Length > 9) camposEmBranco.Add(string.Format(error3, campo));
        }

        /// <summary>
        /// A line counts as given when its DDD plus its number is above zero. DDD 11 with a null
        /// number still counts as a given landline, so DddTelValido runs and reports nothing for
        /// the number. If neither line is given, a single message is added and no further checks
        /// run.
        /// </summary>
        private static void ValidaTelefones(FatClienteModel registro, List<string> camposEmBranco)
        {
            var telPenn = registro.DDDTelefone.GetValueOrDefault() + registro.Telefone.GetValueOrDefault() > 0;
            var telCell = registro.DDDCelular.GetValueOrDefault() + registro.Celular.GetValueOrDefault() > 0;
            if (!telCell && !telPenn)
            {
                camposEmBranco.Add("Necessário informar um número de telefone ou celular, com DDD");
                return;
            }

            if (telPenn) DddTelValido(registro.DDDTelefone, registro.Telefone, "Telefone", camposEmBranco);
            if (telCell) DddTelValido(registro.DDDCelular, registro.Celular, "Celular", camposEmBranco);
        }

        /// <summary>
        /// Checks the delivery address fields. Each blank or null field adds its display label to
        /// the list.
        /// </summary>
        private static void ValidaEndereco(FatClienteModel registro, List<string> camposEmBranco)
        {
            if ((registro.LogradouroEntrega ?? "").IsNullOrEmpty()) camposEmBranco.Add("Endereço");
            if ((registro.BairroEntrega ?? "").IsNullOrEmpty()) camposEmBranco.Add("Bairro");
            if ((registro.MunicipioEntrega ?? "").IsNullOrEmpty()) camposEmBranco.Add("Cidade");
            // CEP is required unless ClienteEstrangeiro is 'S'. A null ClienteEstrangeiro defaults
            // to 'N', so the CEP is then required.
            if (!registro.CepEntrega.HasValue && !registro.ClienteEstrangeiro.GetValueOrDefault('N').Equals('S')) camposEmBranco.Add("CEP");
            if ((registro.UfEntrega ?? "").IsNullOrEmpty()) camposEmBranco.Add("Estado");
        }

        /// <summary>
        /// Turns a list of labels into a quoted, Portuguese-style enumeration. Example: [Nome,
        /// Bairro, CEP] is joined to "Nome, Bairro, CEP". The first regex wraps each comma-free run
        /// in quotes, giving "Nome", "Bairro", "CEP". The second regex replaces the last ", " with
        /// " e ", giving "Nome", "Bairro" e "CEP". A one-item list is only quoted, and an empty
        /// list gives an empty string.
        /// </summary>
        private static string FormataListaCampos(List<string> listaCampos)
        {
            var s = string.Join(", ", listaCampos.ToArray());
            // A label that itself contains a comma would be split into separate quoted pieces.
            // Each regex has a 100 ms timeout; exceeding it throws RegexMatchTimeoutException.
            return Regex.Replace(Regex.Replace(s, @"([^,]+)(, )?", "\"$1\"$2", RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(100)), ", ([^,]*)$", @" e $1", RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(100));
        }

        /// <summary>
        /// Validates only the e-mails that are filled in. With a list, each invalid address adds a
        /// message and the method continues. Without a list (null), the first invalid address
        /// throws at once, so the work address is never checked when the home address has already
        /// failed.
        /// </summary>
        private static void ValidaEmails(FatClienteModel registro, List<string> camposEmBranco = null)
        {
            const string errorEmail = "E-mail {0} em Formato Inválido";

            if (!(registro.EMailCasa ?? "").IsNullOrEmpty() && !CNPUtils.ValidaEnderecoEmail(registro.EMailCasa))
            {
                var erro = string.Format(errorEmail, "de Casa");

                if (camposEmBranco != null) camposEmBranco.Add(erro);
                else throw new BeltaroException(erro, statusCode: 412);
            }

            if (!(registro.EMailTrabalho ?? "").IsNullOrEmpty() && !CNPUtils.ValidaEnderecoEmail(registro.EMailTrabalho))
            {
                var erro = string.Format(errorEmail, "do Trabalho");

                if (camposEmBranco != null) camposEmBranco.Add(erro);
                else throw new BeltaroException(erro, statusCode: 412);
            }
        }

        /// <summary>
        /// The checks shared by the insert (inclusao true) and the update of a client: required fields,
        /// the two CEPs, the discount; for dealers using Drabetix DI, the Drabetix data of a new client, or
        /// of an existing one that already has activity.
        /// </summary>
        private void ValidaDadosClienteGeral(FatClienteRequestModel request, bool inclusao)
        {
            // CamposEmBranco throws at the first failure, so the CEP and discount checks run only
            // on a record that passed the basic field checks.
            CamposEmBranco(request.Registro);
            ValidaCepEntrega(request.Registro);
            ValidaCepCobranca(request.Registro);
            ValidaPctDesconto(request);

            // The Drabetix checks run last and only for dealers where MarcaUsoDrabetix is true. On
            // update they are applied only through the activity query.
            if (MarcaUsoDrabetix(request))
            {
                if (inclusao)
                    ValidaDadosClienteDrabetix(request);
                else
                    ClienteDrabetixDIPossuiMovimento(request);
            }
        }

        /// <summary>
        /// Collects every missing or invalid Drabetix field before failing, so the user sees the
        /// whole list in one exception. Here e-mails, phones and address add messages to the list
        /// rather than throwing individually.
        /// </summary>
        private void ValidaDadosClienteDrabetix(FatClienteRequestModel request)
        {
            var listaCampos = new List<string>();
            var registro = request.Registro;

            // A record with Tipocli 'P' is exempt from all Drabetix checks.
            if (registro.Tipocli == 'P') return;

            #region Pessoa Juridica

            // Name and state registration are demanded only for Fisjur 'J'. request.PessoaJuridica
            // must be non-null in that case, because it is dereferenced directly.
            if (registro.Fisjur == 'J')
            {
                if ((registro.Nome ?? "").IsNullOrEmpty()) listaCampos.Add("Nome");
                if ((request.PessoaJuridica.InscricaoEstadual ?? "").IsNullOrEmpty()) listaCampos.Add("Inscrição Estadual");
            }
            #endregion

            #region Emails

            ValidaEmails(registro, listaCampos);

            #endregion

            #region Telefones

            ValidaTelefones(registro, listaCampos);

            #endregion

            #region Endereco

            ValidaEndereco(registro, listaCampos);

            #endregion

            // The formatted list is appended after a fixed header, so an empty list means no
            // exception.
            if (!listaCampos.IsNullOrEmpty())
                throw new BeltaroException("Atenção:\r\nEssa empresa utiliza o Processo Drabetix Dealer Integration." +
                    "\r\nNão é possível prosseguir pois existem dados não informados no Cadastro do Cliente" +
                    "\r\nConferir os campos abaixo:\r\n" + FormataListaCampos(listaCampos), statusCode: 412);
        }

        /// <summary>
        /// On update, re-runs the Drabetix data checks only for a client with recorded activity at
        /// this empresa/revenda. A Cliente of zero or less has no stored record to look up, so the
        /// method returns without querying.
        /// </summary>
        private void ClienteDrabetixDIPossuiMovimento(FatClienteRequestModel request)
        {
            if (request.Registro.Cliente <= 0) return;

            // The EXISTS covers four kinds of activity reached through the client's CAC_CONTATO
            // rows for the same empresa and revenda: a service order, a vehicle proposal, a
            // counter parts sale, or a FAT_MOVIMENTO_CAPA document. The document branch counts
            // only rows that have both an NF-e emission protocol and an access key,
            // FAT_TIPO_TRANSACAO TIPO 'S' or 'E', subtype 'N', 'D' or 'T', and a fiscal model
            // other than 65.
            const string sqlContemMovimento = @"SELECT  1
                                                FROM    FAT_CLIENTE FCL
                                                WHERE   FCL.CLIENTE = :Cliente
                                                AND     EXISTS( SELECT  CC.CLIENTE
                                                                FROM    CAC_CONTATO CC
                                                                INNER   JOIN FAT_CLIENTE FC
                                                                ON      FC.CLIENTE = CC.CLIENTE
                                                                INNER   JOIN OFI_ORDEM_SERVICO ORS
                                                                ON      ORS.EMPRESA = CC.EMPRESA
                                                                AND     ORS.REVENDA = CC.REVENDA
                                                                AND     ORS.CONTATO = CC.CONTATO
                                                                WHERE   FC.CLIENTE = FCL.CLIENTE
                                                                AND     CC.EMPRESA = :Empresa
                                                                AND     CC.REVENDA = :Revenda
                                                                UNION
                                                                SELECT  CC.CLIENTE  
                                                                FROM    CAC_CONTATO CC  
                                                                INNER   JOIN FAT_CLIENTE FC
                                                                ON      FC.CLIENTE = CC.CLIENTE
                                                                INNER   JOIN VEI_PROPOSTA VP
                                                                ON      VP.EMPRESA = CC.EMPRESA
                                                                AND     VP.REVENDA = CC.REVENDA
                                                                AND     VP.CONTATO = CC.CONTATO
                                                                WHERE   FC.CLIENTE = FCL.CLIENTE
                                                                AND     CC.EMPRESA = :Empresa
                                                                AND     CC.REVENDA = :Revenda
                                                                UNION
                                                                SELECT  CC.CLIENTE
                                                                FROM    CAC_CONTATO CC  
                                                                INNER   JOIN FAT_CLIENTE FC
                                                                ON      FC.CLIENTE = CC.CLIENTE
                                                                INNER   JOIN PEC_PECA_BALCAO PPB
                                                                ON      PPB.EMPRESA = CC.EMPRESA
                                                                AND     PPB.REVENDA = CC.REVENDA
                                                                AND     PPB.ATENDE_BALCAO = CC.CONTATO
                                                                WHERE   FC.CLIENTE = FCL.CLIENTE
                                                                AND     CC.EMPRESA = :Empresa
                                                                AND     CC.REVENDA = :Revenda
                                                                UNION
                                                                SELECT  CC.CLIENTE
                                                                FROM    CAC_CONTATO CC
                                                                INNER   JOIN FAT_CLIENTE FC
                                                                ON      FC.CLIENTE = CC.CLIENTE
                                                                INNER   JOIN FAT_MOVIMENTO_CAPA FMC
                                                                ON      FMC.EMPRESA = CC.EMPRESA
                                                                AND     FMC.REVENDA = CC.REVENDA
                                                                AND     FMC.CONTATO = CC.CONTATO
                                                                INNER   JOIN FAT_TIPO_TRANSACAO FTT
                                                                ON      FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
                                                                WHERE   FC.CLIENTE = FCL.CLIENTE
                                                                AND     CC.EMPRESA = :Empresa
                                                                AND     CC.REVENDA = :Revenda
                                                                AND     FMC.NFE_PROTOCOLO_EMISSAO IS NOT NULL 
                                                                AND     FTT.TIPO IN ('S', 'E')
                                                                AND     FTT.SUBTIPO_TRANSACAO IN ('N', 'D', 'T')
                                                                AND     FMC.NFE_CHAVE_ACESSO IS NOT NULL 
                                                                AND     FMC.COD_MODELO_NF_USOFISCAL <> 65)";

            // The properties are flattened into an anonymous object so that :Cliente, :Empresa and
            // :Revenda bind by name. Validation runs only when the scalar is positive.
            if (DbContext.ExecuteScalar<int>(sqlContemMovimento, new
            {
                request.Registro.Cliente,
                request.Empresa,
                request.Revenda
            }) > 0)
                ValidaDadosClienteDrabetix(request);
        }

        /// <summary>
        /// A null CEP becomes -1 and skips the check, so only a filled delivery CEP is validated.
        /// </summary>
        private void ValidaCepEntrega(FatClienteModel registro)
        {
            if (registro.CepEntrega.GetValueOrDefault(-1) < 0) return;


            // The CEP registry supplies the expected city and state. Both sides are uppercased
            // before comparing, so "porto alegre" matches "PORTO ALEGRE".
            var cep = new FatCepModulo().GetCEP(registro.CepEntrega.GetValueOrDefault(), null);
            var cepCidade = (cep.Cidade ?? "").ToUpper();
            var cepUF = (cep.UF ?? "").ToUpper();

            if (!cepCidade.Equals((registro.MunicipioEntrega ?? "").ToUpper()))
                throw new BeltaroException("Nome da cidade do endereço 1 diferente do cadastro de CEP:" + cepCidade, statusCode: 412);

            if (!cepUF.Equals((registro.UfEntrega ?? "").ToUpper()))
                throw new BeltaroException("UF do endereço 1 diferente do cadastro de CEP:" + cepUF, statusCode: 412);

            // After the names match, the number itself must fall within the CEP range of that UF.
            // The error message shows the valid range from FaixaCEPValidos.
            if (!FuncoesGerais.ChecaCEP(registro.CepEntrega.Value, cepUF))
                throw new BeltaroException(string.Format(
                    "CEP [{0}] inválido para o estado [{1}].\nFaixa de CEP válidos para este estado [{2}].",
                    registro.CepEntrega, cepUF, FuncoesGerais.FaixaCEPValidos(cepUF)), statusCode: 412);
        }

        /// <summary>
        /// Mirrors the delivery CEP check for the billing address. Here the city and UF comparisons
        /// are case-sensitive, because neither side is uppercased.
        /// </summary>
        private void ValidaCepCobranca(FatClienteModel registro)
        {
            if (registro.CepCobranca.GetValueOrDefault(-1) < 0) return;

            var cep = new FatCepModulo().GetCEP(registro.CepCobranca.GetValueOrDefault(), null);
            var cepCidade = cep.Cidade ?? "";
            var cepUF = cep.UF ?? "";

            if (!cepCidade.Equals(registro.MunicipioCobranca ?? ""))
                throw new BeltaroException("Nome da cidade do endereço 2 diferente do cadastro de CEP:" + cepCidade, statusCode: 412);

            if (!cepUF.Equals(registro.UfCobranca ?? ""))
                throw new BeltaroException("UF do endereço 2 diferente do cadastro de CEP:" + cepUF, statusCode: 412);

            if (!FuncoesGerais.ChecaCEP(registro.CepCobranca.Value, cepUF))
                throw new BeltaroException(string.Format(
                    "CEP [{0}] inválido para o estado [{1}].\nFaixa de CEP válidos para este estado [{2}].",
                    registro.CepCobranca, cepUF, FuncoesGerais.FaixaCEPValidos(cepUF)), statusCode: 412);
        }

        /// <summary>
        /// Returns the label of each missing half of a phone pair (landline, fax, mobile). A pair
        /// is checked only when at least one half is present. Example: DDDFax 51 with a null Fax
        /// adds "FAX"; a fully empty pair adds nothing.
        /// </summary>
        private static List<string> VerificaTelefones(FatClienteModel registro)
        {
            var listaConter = new List<string>();

            if (registro.DDDTelefone.HasValue || registro.Telefone.HasValue)
            {
                if (!registro.DDDTelefone.HasValue)
                    listaConter.Add("DDD TELEFONE");

                if (!registro.Telefone.HasValue)
                    listaConter.Add("TELEFONE");
            }

            if (registro.DDDFax.HasValue || registro.Fax.HasValue)
            {
                if (!registro.DDDFax.HasValue)
                    listaConter.Add("DDD FAX");

                if (!registro.Fax.HasValue)
                    listaConter.Add("FAX");
            }

            if (registro.DDDCelular.HasValue || registro.Celular.HasValue)
            {
                if (!registro.DDDCelular.HasValue)
                    listaConter.Add("DDD CELULAR");


                if (!registro.Celular.HasValue)
                    listaConter.Add("CELULAR");
            }
            return listaConter;
        }

        /// <summary>
        /// Basic checks that throw at the first failure, in this order: name, mobile length,
        /// e-mails, incomplete phone pairs, Clifor, Tipocli.
        /// </summary>
        private static void CamposEmBranco(FatClienteModel registro)
        {
            if ((registro.Nome ?? "").IsNullOrEmpty())
                throw new BeltaroException("Campo obrigatório [NOME] não informado.", statusCode: 412);
            // The length is taken from the number's digits, so a mobile of 99999999 (eight digits)
            // is rejected while 999999999 passes. Leading zeros cannot be counted because the
            // value is numeric.
            if (registro.Celular != null && registro.Celular.Value.ToString().Length < 9)
                throw new BeltaroException("Número de celular deve possuir 9 dígitos.", statusCode: 412);

            // Called without a list, so the first invalid e-mail throws.
            ValidaEmails(registro);

            var listaConter = VerificaTelefones(registro);
            if (!listaConter.IsNullOrEmpty())
                throw new BeltaroException(string.Format("Campo requerido não informado. {0}",
                    FormataListaCampos(listaConter)), statusCode: 412);

            // A zero value means the field was left unset; for a char field this is '\0'.
            if (registro.Clifor == 0)
                throw new BeltaroException(string.Format("O campo {0} deve ser preenchido.", "Cliente/Fornecedor"), statusCode: 412);

            if (registro.Tipocli == 0)
                throw new BeltaroException(string.Format("O campo {0} deve ser preenchido.", "Tipo Cliente (149)"), statusCode: 412);
        }

        /// <summary>
        /// Allows a discount above the user's limit only when it equals the discount already stored
        /// for the client (within 0.0001). Example: with a limit of 10 and a stored 15, saving 15
        /// passes and saving 12 throws.
        /// </summary>
        private void ValidaPctDesconto(FatClienteRequestModel request)
        {
            const string errorDescMaior = "Desconto maior que o permitido. ";
            const string errorDescMaximo = "Desconto máximo que você pode dar é: ";

            // A null discount skips both queries.
            if (request.Registro.PctDesconto == null) return;

            const string sqlPctUsuario = @"   SELECT  PCTDESC_PERMITIDO
                                                                            FROM    GER_USUARIO
                                                                            WHERE   USUARIO = :Usuario";
            const string sqlPctCliente = @" SELECT  PCT_DESCONTO
                                                                        FROM    FAT_CLIENTE
                                                                        WHERE   CLIENTE = :Cliente";
            // request supplies :Usuario and request.Registro supplies :Cliente. Both results are
            // read as double for the comparison.
            var pctPermitido = DbContext.ExecuteScalar<double>(sqlPctUsuario, request);
            var pctCliente = DbContext.ExecuteScalar<double>(sqlPctCliente, request.Registro);

            // The message appends the user's permitted percentage so the user sees the maximum
            // allowed.
            if (request.Registro.PctDesconto > pctPermitido && Math.Abs((double)request.Registro.PctDesconto - pctCliente) > 0.0001f)
                throw new BeltaroException(errorDescMaior + errorDescMaximo + pctPermitido, statusCode: 412);

        }
    }
}
