/*
 * Holds registration and support checks: the valid postal code ranges for each Brazilian state,
 * searches for other clients that already use a phone number, e-mail address or CPF/CNPJ, and
 * helpers for tax rates, price markups, exemption reasons, file paths, request-to-model binding,
 * lead relinking, transaction mapping and SMS contact scheduling. Most methods build SQL text and
 * run it through the shared Conexao instance or DbContext, then read the first row or a scalar.
 * The duplicate searches exclude the client being edited, so an existing record does not match
 * itself. The SMS flow calls its helpers in a fixed order: normalize the company and branch, check
 * for duplicates, load parameters, build the text, then record the contact and any reminder.
 */
using MelveLin.Utils;
using MelveLin.Utils.Enums;
using MelveLin.ExceptionManager;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Geral;
using Microsoft.AspNetCore.Http;
using System.Reflection;
using MelveLin.Geral.Modulos;
using MelveLin.SisLog.Modulo;
using MelveLin.DTO.Models.SisLog;
using Newtonsoft.Json;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Infra.Modulos;
using MelveLin.Infra;

namespace MelveLin.Geral
{
    public partial class FuncoesGerais : BaseModulo
    {
        /// <summary>
        /// Returns a readable description of the postal code range for a state code, not a value to
        /// test against. Matching is exact and case-sensitive, so "sp", null or an unknown code
        /// fall through every case and return "Intervalo não definido".
        /// </summary>
        public string FaixaCEPValidos(string UF)
        {
            try
            {
                string FaixaCEP = "Intervalo não definido";

                switch (UF)
                {
                    case "AC":
                        FaixaCEP = "69900-000 a 69999-999";
                        break;
                    case "AL":
                        FaixaCEP = "57000-000 a 57999-999";
                        break;
                    case "AM":
                        // AM, DF and GO have two separate ranges, joined in one string with " e ".
                        FaixaCEP = "69000-000 a 69299-999 e 69400-000 a 69899-999";
                        break;
                    case "AP":
                        FaixaCEP = "68900-000 a 68999-999";
                        break;
                    case "BA":
                        FaixaCEP = "40000-000 a 48999-999";
                        break;
                    case "CE":
                        FaixaCEP = "60000-000 a 63999-999";
                        break;
                    case "DF":
                        FaixaCEP = "70000-000 a 72799-999 e 73000-000 a 73699-999";
                        break;
                    case "ES":
                        FaixaCEP = "29000-000 a 29999-999";
                        break;
                    case "GO":
                        FaixaCEP = "72800-000 a 72999-999 e 73700-000 a 76799-999";
                        break;
                    case "MA":
                        FaixaCEP = "65000-000 a 65999-999";
                        break;
                    case "MG":
                        FaixaCEP = "30000-000 a 39999-999";
                        break;
                    case "MS":
                        FaixaCEP = "79000-000 a 79999-999";
                        break;
                    case "MT":
                        FaixaCEP = "78000-000 a 78899-999";
                        break;
                    case "PA":
                        FaixaCEP = "66000-000 a 68899-999";
                        break;
                    case "PB":
                        FaixaCEP = "58000-000 a 58999-999";
                        break;
                    case "PE":
                        FaixaCEP = "50000-000 a 56999-999";
                        break;
                    case "PI":
                        FaixaCEP = "64000-000 a 64999-999";
                        break;
                    case "PR":
                        FaixaCEP = "80000-000 a 87999-999";
                        break;
                    case "RJ":
                        FaixaCEP = "20000-000 a 28999-999";
                        break;
                    case "RN":
                        FaixaCEP = "59000-000 a 59999-999";
                        break;
                    case "RO":
                        FaixaCEP = "76800-000 a 76999-999";
                        break;
                    case "RR":
                        FaixaCEP = "69300-000 a 69399-999";
                        break;
                    case "RS":
                        FaixaCEP = "90000-000 a 99999-999";
                        break;
                    case "SC":
                        FaixaCEP = "88000-000 a 89999-999";
                        break;
                    case "SE":
                        FaixaCEP = "49000-000 a 49999-999";
                        break;
                    case "SP":
                        FaixaCEP = "01000-000 a 19999-999";
                        break; 
                    case "TO":
                        FaixaCEP = "77000-000 a 77999-999";
                        break;
                    case "EX":
                        // "EX" returns an empty string rather than the undefined text, so callers
                        // can tell it apart from an unknown code.
                        FaixaCEP = "";
                        break;
                }

                return FaixaCEP;
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as BeltaroException, with the original message added to
                // the text.
                throw new BeltaroException("Falha ao buscar a faixa do CEP. " + ex.Message);
            }

        }

        /// <summary>
        /// Returns the name of another client that already uses the given phone or cell number, or
        /// "" if none is found. The check skips the client passed in, and only rows where
        /// TIPO_DEPENDENTE is 'T' or null count.
        /// </summary>
        public string ProcuraTelefones(int DDD, int Telefone, int DDDCelular, int Celular, int Cliente)
        {
            try
            {
                string  ClienteEncontrado  = "";
                string  SQL                = "";

                // The landline is searched only when both DDD and number are positive, so a zero
                // in either skips that search.
                if ((DDD > 0) && (Telefone > 0))
                {
                    SQL =
@$"SELECT NOME
                           FROM FAT_CLIENTE
                           WHERE (TIPO_DEPENDENTE = 'T' or TIPO_DEPENDENTE is null)
                             AND DDD_TELEFONE = {DDD}
                             AND TELEFONE = {Telefone}
                             AND CLIENTE <> {Cliente}";

                    var qry = Conexao.GetInstance().GetData(SQL);
                    // Only the first returned row is read. A row whose NOME is empty is treated as
                    // no match.
                    if ((qry.Tables[0].Rows.Count > 0) &&
                        (!string.IsNullOrEmpty(qry.Tables[0].Rows[0]["NOME"].ToString())))
                    {
                        ClienteEncontrado = qry.Tables[0].Rows[0]["NOME"].ToString();
                    }
                }



                // The cell number is searched only if the landline search found no name. For
                // example, with DDD 11, phone 0 and cell 11/999990000, only the cell query runs.
                if ((string.IsNullOrEmpty(ClienteEncontrado)) && (DDDCelular > 0) && (Celular > 0))
                {
                    SQL =
@$"SELECT NOME
                               FROM FAT_CLIENTE
                              WHERE (TIPO_DEPENDENTE = 'T' or TIPO_DEPENDENTE is null)
                                AND DDD_CELULAR = {DDDCelular}
                                AND CELULAR = {Celular}
                                AND CLIENTE <> {Cliente}";

                    var qry = Conexao.GetInstance().GetData(SQL);
                    if ((qry.Tables[0].Rows.Count > 0) &&
                        (!string.IsNullOrEmpty(qry.Tables[0].Rows[0]["NOME"].ToString())))
                    {
                        ClienteEncontrado = qry.Tables[0].Rows[0]["NOME"].ToString();
                    }
                }

                return ClienteEncontrado;
            }
            catch (Exception ex)
            {
                throw new BeltaroException("Falha ao verificar cliente pelo número de telefone/celular. " + ex.Message);
            }
        }

        /// <summary>
        /// Looks for another client whose home or work e-mail equals either address given, and
        /// returns the first match's name or "". Each address is compared against both columns, so
        /// a home address stored as another client's work e-mail still counts.
        /// </summary>
        public string ProcuraEMail(string EmailCasa, string EmailTrabalho, int Cliente)
        {
            try
            {
                string ClienteEncontrado = "";
                string SQL = "";

                if (!string.IsNullOrEmpty(EmailCasa))
                {
                    SQL =
@$"SELECT NOME
                               FROM FAT_CLIENTE
                              WHERE (TIPO_DEPENDENTE = 'T' or TIPO_DEPENDENTE is null)
                                AND ((E_MAIL_CASA = '{EmailCasa.Replace("'", "''")}')
                                 OR (E_MAIL_TRABALHO = '{EmailCasa.Replace("'", "''")}'))
                                AND CLIENTE <> {Cliente}";

                    var qry = Conexao.GetInstance().GetData(SQL);
                    if ((qry.Tables[0].Rows.Count > 0) &&
                        (!string.IsNullOrEmpty(qry.Tables[0].Rows[0]["NOME"].ToString())))
                    {
                        ClienteEncontrado = qry.Tables[0].Rows[0]["NOME"].ToString();
                    }
                }

                // The work address is searched only when the home address found nothing and the
                // work address is not empty.
                if ((string.IsNullOrEmpty(ClienteEncontrado)) && (!string.IsNullOrEmpty(EmailTrabalho)))
                {
                    SQL =
@$"SELECT NOME
                               FROM FAT_CLIENTE
                              WHERE (TIPO_DEPENDENTE = 'T' or TIPO_DEPENDENTE is null)
                                AND ((E_MAIL_CASA = '{EmailTrabalho.Replace("'", "''")}')
                                 OR (E_MAIL_TRABALHO = '{EmailTrabalho.Replace("'", "''")}'))
                                AND CLIENTE <> {Cliente}";

                    var qry = Conexao.GetInstance().GetData(SQL);
                    if ((qry.Tables[0].Rows.Count > 0) &&
                        (!string.IsNullOrEmpty(qry.Tables[0].Rows[0]["NOME"].ToString())))
                    {
                        ClienteEncontrado = qry.Tables[0].Rows[0]["NOME"].ToString();
                    }
                }

                return ClienteEncontrado;
            }
            catch (Exception ex)
            {
                throw new BeltaroException("Falha ao verificar cliente pelo e-mail de casa/trabalho. " + ex.Message );
            }
        }

        /// <summary>
        /// Returns true when the CPF (TipoPessoa 'F') or CNPJ (any other value) belongs to a client
        /// other than Cliente. With the default Cliente of 0, any match returns true unless the
        /// matched client number is 0.
        /// </summary>
        public bool ExisteCPFCNPJ(string CPFCNPJ, char TipoPessoa, int Cliente = 0)
        {
            try
            {
                bool ExisteCPFCNPJ = false;

                // An empty or null document returns false without running a query.
                if (!string.IsNullOrEmpty(CPFCNPJ))
                {
                    string SQL = "";
                    if (TipoPessoa == 'F')
                    {
                        SQL = "Select FPF.CPF CODIGO,\n" +
                              "       FCL.CLIENTE,\n" +
                              "       FCL.NOME\n" +
                              "  from FAT_PESSOA_FISICA FPF,\n" +
                              "       FAT_CLIENTE FCL\n" +
                              " where FPF.CPF     = " + new string(CPFCNPJ.Where(char.IsDigit).ToArray()) + "\n" +
                              "   and FCL.CLIENTE = FPF.CLIENTE";
                    }
                    else
                    {
                        SQL = "Select FPJ.CGC CODIGO,\n" +
                              "       FCL.CLIENTE,\n" +
                              "       FCL.NOME\n" +
                              "  from FAT_PESSOA_JURIDICA FPJ,\n" +
                              "       FAT_CLIENTE FCL\n" +
                              " where FPJ.CGC     = '" + CPFCNPJ.Replace("'", "''") + "'\n" +
                              "   and FCL.CLIENTE = FPJ.CLIENTE";
                    }

                    var qry = Conexao.GetInstance().GetData(SQL);
                    if ((qry.Tables[0].Rows.Count > 0) &&
                        (!string.IsNullOrEmpty(qry.Tables[0].Rows[0]["CLIENTE"].ToString())))
                    {
                        // Only the first row is compared: the result is true when its CLIENTE
                        // differs from the current client.
                        ExisteCPFCNPJ =  qry.Tables[0].Rows[0]["CLIENTE"].ToString() != Cliente.ToString() ;
                    }
                }
                return ExisteCPFCNPJ;
            }
            catch (Exception ex)
            {
                throw new BeltaroException("Falha ao verficar se o cliente já está cadastrado. " + ex.Message );
            }
        }

        /// <summary>
        /// Looks up the FCP-ST rate for a company, branch and CFOP, using the customer's state when
        /// known and the branch's state otherwise. It returns 0 when no rate is set up, then logs
        /// the inputs and the result.
        /// </summary>
        public static double RetornaAliquotaFCPST(int empresa, int revenda, int codigoCFO, int codigoCliente)
        {
            var ufRevenda = GerRevendaModulo.GetUF(empresa, revenda);
            var ufCliente = GerRetornaCodigoFiscalDeOperacao.AchaUFCliente(codigoCliente);

            // The branch state is used only when the client lookup returns null.
            var uf = ufCliente ?? ufRevenda;

            var query = $@"Select ALIQ_FCP_ST from FAT_CFOP_UF where EMPRESA = {empresa}
            and REVENDA = {revenda} and CODFISCAL_OPERACAO = {codigoCFO} and UF = '{uf}'";

            // A null scalar, meaning no row or a null column, becomes 0.
            double aliquotaFCPST = Conexao.GetInstance().GetScalar<double?>(query, typeof(double)) ?? 0;

            // The log entry holds a JSON object with the four parameters and the result, under the
            // invoice process, with critical severity.
            SisLogSingleton.GravarLogAsync(new SisLogBaseModel
            {
                Descricao = $"{nameof(FuncoesGerais)}.{nameof(RetornaAliquotaFCPST)}: {JsonConvert.SerializeObject(new { Parametros = new { empresa, revenda, codigoCFO, codigoCliente }, Resultado = aliquotaFCPST })}",
                Processo = EnumListaProcessos.Nota_Fiscal,
                Operacao = 2
            }, EnumListaSeveridades.Critico);

            return aliquotaFCPST;
        }

        /// <summary>
        /// Returns valor unchanged unless the transaction type has USA_PCT_ACRESC_DESC_TRAN set to
        /// 'S'. In that case it returns valor multiplied by one plus PCT_ACRESC_CUSTO_MED divided
        /// by 100.
        /// </summary>
        public static double CalculaPrecoAcrescimo(string tipoTransacao, double valor)
        {
            //Caso o percentual de acrescimo esteja cadastrado no tipo de transacao e o pct_acresc_custo_med demandar o acrescimo
            if (!string.IsNullOrEmpty(tipoTransacao))
            {
                var query = "select" +
                            " PCT_ACRESC_CUSTO_MED as PercentualAcrescimoCustoMedio," +
                            " USA_PCT_ACRESC_DESC_TRAN as UsaPercentualAcrescDescTran" +
                            " from FAT_TIPO_TRANSACAO where TIPO_TRANSACAO = '" + tipoTransacao.Replace("'", "''") + "'";

                var auxOper = Conexao.GetInstance().Obter<MelveLin.DTO.Models.Geral.FatAuxTipoTransacaoModel>(query, false);

                // A missing row or a null flag counts as 'N', and a null percentage counts as 0,
                // which leaves the value unchanged.
                if (auxOper != null && auxOper.UsaPercentualAcrescDescTran.GetValueOrDefault('N') == 'S')
                {
                    return valor * (1 + (auxOper.PercentualAcrescimoCustoMedio.GetValueOrDefault(0) / 100));
                }

            }

            return valor;
        }

        /// <summary>
        /// Throws BeltaroException with code 412 when a specific exemption reason is given, the
        /// CSTs allow at least one reason, and the given reason is not among them. Indefinido, or
        /// CSTs that allow no reasons, pass without a check.
        /// </summary>
        public static void VerificaMotivoDesoneracaoPorCST(List<int> CST, MotivoDesoneracaoEnum motivoDesoneracao)
        {
            var motivos = MotivosCoincidentesCSTs(CST);

            var listaCST = "";

            if (motivoDesoneracao != MotivoDesoneracaoEnum.Indefinido && motivos.Count > 0 && !motivos.Contains(motivoDesoneracao))
            {
                foreach (var item in CST)
                    listaCST += $", {item}";

                // Drops the leading ", ". For CSTs [20, 40] the text goes from ", 20, 40" to "20,
                // 40".
                listaCST = listaCST.Remove(0, 2);
                throw new BeltaroException($"Motivo da Desoneração informada {motivoDesoneracao.ObterDescricao()} Incorreta. Informe os seguintes motivos aceitos para esta(s) CST(s) {listaCST}: {RetornaDescricaoMotivoDesoneracao(motivos)}", null, 412);
            }
        }

        /// <summary>
        /// Builds "code=description" pairs joined by ", ", for example "9=description". At least
        /// one reason is required: with none, the string stays empty and Remove(0, 2) throws.
        /// </summary>
        internal static string RetornaDescricaoMotivoDesoneracao(IEnumerable<MotivoDesoneracaoEnum> motivos)
        {
            var descricao = "";
            foreach (var motivo in motivos)
                descricao += $", {(int)motivo}={motivo.ObterDescricao()}";

            descricao = descricao.Remove(0, 2);

            return descricao;
        }

        /// <summary>
        /// Returns the text after the last '.' in the path, in upper case. For example, "nota.xml"
        /// gives "XML". The path must contain a dot; otherwise IndexOf returns -1 and Substring
        /// throws.
        /// </summary>
        public static string RetornaExtensaoArquivo(string CaminhoArquivo)
        {
            //Invertendo a string para pegar a extensão no final(usando a reverse). 
            string StrInvertida = new string(CaminhoArquivo.Reverse().ToArray());

            //Cortando a string para pegar somente a extensão a partir do '.', pois não serve de nada o 
            //que estiver a esquerda
            StrInvertida = StrInvertida.Substring(0, StrInvertida.IndexOf('.'));

            //Invertendo novamente para retornar a extensão na ordem original. 
            StrInvertida = new string(StrInvertida.Reverse().ToArray());      
            
            //Deixando em maiuculo
            StrInvertida = StrInvertida.ToUpper();
            //Retornando a extensão
            return StrInvertida;
        }

        /// <summary>
        /// Makes sure a directory ends with a separator. "C:\dados" becomes "C:\dados\", a path
        /// already ending in "\" or "/" is returned as is, and an empty string becomes "\". A null
        /// argument throws on Length.
        /// </summary>
        public static string NormalizaDiretorio(string Diretorio)
        {
            int TamDiretorio = Diretorio.Length;
            if (TamDiretorio > 0)
            {
                string UltimaBarra = Diretorio.Substring(TamDiretorio - 1, 1);
                if ((UltimaBarra != "\\") && (UltimaBarra != "/"))
                {
                    return Diretorio + "\\";
                }
            }
            else
            {
                return "\\";
            }

            return Diretorio;
        }


        /// <summary>
        /// Converte o Request do serviços para o objeto do modelo dos dados
        /// </summary>
        /// <typeparam name="T">Modelo do objeto que será convertido</typeparam>
        /// <param name="FormRequest">Request do serviço com os dados</param> 
        /// <param name="Files">Lista de arquivos que podem ter sido enviados no request do serviço</param>
        /// <returns>T</returns>
        public static T ConvertRequestModel<T>(Dictionary<string, string> FormRequest = null, List<IFormFile> Files = null)
            where T : new()
        {
            // Creates an instance of T and fills each public property. Non-file properties take
            // the form value whose key matches the property name, ignoring case. IFormFile
            // properties take the uploaded file whose Name matches, also ignoring case.
            Conexao con = new Conexao();
            T RequestModel = new T();

            foreach (var prop in RequestModel.GetType().GetProperties())
            {
                // Types are compared by Name, so any type named IFormFile is routed to the file
                // branch.
                if (FormRequest != null && prop.PropertyType.Name != typeof(IFormFile).Name)
                {
                    foreach (var form in FormRequest.Keys)
                    {
                        object valor = null;
                        if (form.ToUpper() == prop.Name.ToUpper())
                        {
                            // The text is converted through Conexao.MapeiaTipoParaGet and
                            // assigned. The first key that matches wins.
                            con.MapeiaTipoParaGet(FormRequest[form].ToString(), prop.PropertyType.GetType(), out valor);
                            prop.SetValue(RequestModel, valor);
                            break;
                        }
                    }
                }
                else if (Files.Count > 0 && prop.PropertyType.Name == typeof(IFormFile).Name)
                {
                    foreach (var file in Files)
                    {
                        if (file.Name.ToUpper() == prop.Name.ToUpper())
                        {
                            prop.SetValue(RequestModel, file);
                            break;
                        }
                    }

                }
            }

            return RequestModel;
        }

        /// <summary>
        /// Finds the lead linked to an active contact ('A') of origin 'P' for this client, company
        /// and branch, where the lead has no update with METODO other than 0 or 10. That lead is
        /// then pointed at the new contact.
        /// </summary>
        public static void VerificaLeadPecasGM(int empresa, int revenda, int cliente, long contato)
        {
            string Sql = $@"select LEAD.LEAD_ID from FAT_CLIENTE FC inner join (select CC.EMPRESA, CC.REVENDA, CC.CLIENTE, GLC.LEAD_ID from CAC_CONTATO CC inner join GMC_LEADS_CONTATO GLC on (GLC.EMPRESA = CC.EMPRESA and
                         GLC.REVENDA = CC.REVENDA and GLC.CONTATO = CC.CONTATO) 
                         where CC.SITUACAO = 'A' and CC.ORIGEM = 'P' and not exists (select 1 EXISTE from GMC_LEADS_ATUALIZACOES GLA 
                         where GLC.EMPRESA = GLA.EMPRESA and GLC.REVENDA = GLA.REVENDA and GLC.LEAD_ID = GLA.LEAD_ID and GLA.METODO <> 0 and GLA.METODO <> 10)) LEAD
                         on (LEAD.CLIENTE = FC.CLIENTE and LEAD.EMPRESA = {empresa} and LEAD.REVENDA = {revenda}) where FC.CLIENTE = {cliente}";

            string LeadID = Conexao.GetInstance().GetScalar<string>(Sql);
            // When no such lead exists, nothing is updated.
            if (!string.IsNullOrEmpty(LeadID))
            {
                Sql = $@"UPDATE GMC_LEADS_CONTATO set CONTATO = {contato} where EMPRESA = {empresa} and REVENDA = {revenda} and LEAD_ID = '{LeadID}'";
                Conexao.GetInstance().ManipulasiData(Sql);
            }
        }

        #region Funcionalidades
        /// <summary>
        /// Reverses the string by UTF-16 code units, so surrogate pairs get split. A null argument
        /// throws.
        /// </summary>
        public static string ReverseString(string s)
        {
            char[] charArray = s.ToCharArray();
            Array.Reverse(charArray);
            return new string(charArray);
        }
        #endregion
        /// <summary>
        /// Maps an origin transaction type to the destination branch's type through
        /// FAT_MAPA_TIPO_TRANSACAO. The value is whatever GetScalar returns when there is no
        /// mapping, and a null origin is compared as ''.
        /// </summary>
        public static string RetornaTipoTransacao(int empresa, int revenda, int revendaDestino, string transacaoOrigem)
        {
            return Conexao.GetInstance().GetScalar<string>($@"select TIPO_TRANSACAO_DESTINO FROM FAT_MAPA_TIPO_TRANSACAO fmtt where EMPRESA = {empresa} and REVENDA = {revendaDestino} and REVENDA_ORIGEM = {revenda} and TIPO_TRANSACAO_ORIGEM = '{transacaoOrigem?.Replace("'", "''")}'");
        }

        #region Envio de SMS


        /// <summary>
        /// Checks whether the company and branch have SMS sending turned on. Only the exact value
        /// "S" returns true. Passing dbTransaction runs the read inside the caller's transaction.
        /// </summary>
        public bool UsaSMS(int Empresa, int Revenda, IDbTransaction dbTransaction = null)
        {
            string SQL = @"Select ENVIAR_MENSAGEM_SMS
                              from CAC_PARAMETRO
                             where EMPRESA = :Empresa and REVENDA = :Revenda";
            if (DbContext.ExecuteScalar<string>(SQL, new { Empresa, Revenda }, dbTransaction) == "S")
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Procedimento que gera contato para envio de mensagens SMS 
        /// </summary>
        /// <param name="model">Parametros de entrada do processo</param>
        public bool GeraContatoSms(GeraContatoSmsModel model)
        {
            // Returns whether GravaContatoSms reported success for the last contact it recorded.
            // It returns false without recording anything for a repeated completion SMS.
            var EnviouSMS = false;

            // Maps the SMS type code to the label used in the message text and the confirmation
            // prompt. An unknown code gives "".
            string TipoSms = model.TipoSms switch
            {
                'A' => "Abertura de O.S.", 
                'I' => "Início de Serviço",
                'C' => "Conclusão de O.S.",
                'P' => "Recebimento de Peça Requisitada",
                'O' => "Orçamento",
                'S' => "Vencimento de Seguro",
                'R' => "Revisão",
                'N' => "Aniversário",
                'E' => "Recall",
                'G' => "Agendamento da Oficina",
                'M' => "Mala Direta",
                'T' => "Entrega do veículo(Pós Venda)",
                _ => "",
            };

            var TipoOs = model.TipoOs switch
            {
                "E" => "Externa",
                "I" => "Interna",
                "G" => "Garantia",
                "R" => "Revisão",
                _ => "",
            };

            // For the "SCA" brand, OS type "C" gets its own label, because the general mapping has
            // no entry for "C".
            if (CNPMarcas.VerificaMarca(new GerRevendaModulo().ObterMarca(model.Empresa, model.Revenda), "SCA")
                && model.TipoOs == "C")
                TipoOs = "Contrato PMS";

            // Must run before the duplicate check and the parameter lookup, since both use the
            // company and branch of the returned model.
            model = VerificaEmpresaRevendaContatoSms(model);

            // A completion SMS ('C') is sent once per OS: if a contact with origin 'A' already
            // exists for this OS and type, the method returns false.
            if (model.TipoSms == 'C')
            {
                var NroOs = DbContext.ExecuteScalar<string>(@"select NRO_OS
                                                                              from CAC_CONTATO
                                                                             where ORIGEM   = 'A'
                                                                               and EMPRESA  = :Empresa
                                                                               and REVENDA  = :Revenda
                                                                               and NRO_OS   = :NroOs
                                                                               and TIPO_SMS = :TipoSms", new { model.Empresa, model.Revenda, model.NroOs, model.TipoSms });

                if (!string.IsNullOrEmpty(NroOs))
                    return EnviouSMS;
            }

            var Parametros          = ParametrosEnvioSms(model.Empresa, model.Revenda, model.TipoSms);

            // A country code of 0 falls back to the branch's default cell country code.
            var CodPaisCelular      = model.CodPais == 0 ? Parametros.PaisCelularPadrao : model.CodPais;

            // Mail merge ('M') sends TextoTag as is. Every other type builds its text from a
            // template, and TextoCarta must then have a value, or .Value throws.
            string TextoEnvioSMS = model.TipoSms == 'M' ? model.TextoTag : TextoEnvioSms(model, TipoSms, Parametros.TextoCarta!.Value);

            // Runs before anything is recorded, so if it throws, no contact is written.
            PerguntarEnvioSms(TipoSms, TipoOs, model.Perguntar, model.RespondeuPergunta);

            // Vehicle delivery ('T') is scheduled for the next day at the configured hour. For
            // example, a call at 15:30 with an hour of 09:00 schedules tomorrow at 09:00. Other
            // types use the current time.
            DateTime DtContatoSMS = model.TipoSms == 'T' ? DateTime.Now.Date.AddDays(1).AddHours(Parametros.SmsEntregaHora!.Value.Hour) : DateTime.Now;

            model.CodPais = CodPaisCelular ?? 0;

            GravaContatoSmsModel gravaContatoSmsModel = new()
            {
                ContatoSmsModel = model,
                DataContato = DtContatoSMS,
                DescricaoContato = TextoEnvioSMS,
                TipoContato = Parametros.TipoContatoSms ?? 0,
                SubTipoContato = Parametros.SubTipoContatoSms ?? 0,
                FormaContato = Parametros.FormaContatoSms ?? 0,
                OrigemTrafego = Parametros.OrigemTrafegoSms ?? 0
            };

            // The first contact is always recorded once the method gets this far.
            EnviouSMS = GravaContatoSms(gravaContatoSmsModel);

            // TextoTag is read as the appointment date, and the reminder time is SmsAgendaTempo
            // hours before it. For an appointment at 20:00 with a lead time of 2, that is 18:00.
            DateTime DataContatoSMS = StringExtensionMethods.ToDateTime(model.TextoTag!);
            DateTime DataLembrar = DataContatoSMS.AddHours(-Parametros.SmsAgendaTempo!.GetValueOrDefault(0));

            // A workshop appointment ('G') gets a second "Lembrete: " contact only when a lead
            // time is configured and the reminder falls after the first contact's time. The same
            // model object is reused with its date and text changed, so EnviouSMS then reflects
            // the reminder's result.
            if (model.TipoSms == 'G' && Parametros.SmsAgendaTempo.GetValueOrDefault() > 0 && DataLembrar > DtContatoSMS)
            {
                gravaContatoSmsModel.DataContato = DataLembrar;
                gravaContatoSmsModel.DescricaoContato = "Lembrete: " + TextoEnvioSMS;
                EnviouSMS = GravaContatoSms(gravaContatoSmsModel);
            }

            return EnviouSMS;
        }

        #endregion
    }
}
