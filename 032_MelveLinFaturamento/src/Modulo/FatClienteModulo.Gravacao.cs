/*
 * Saves a customer record inside a database transaction and then runs the work that depends on
 * that save. GravaDados is the entry point: it runs the caller's SQL as an insert or an update and
 * writes an audit log. GravaPfPj then creates or updates the natural-person or legal-person detail
 * row and deletes the other kind. If any row changed, it posts the customer to a data-lake
 * endpoint, may register the customer with the store service, resets ENVIADO_H3S, maintains
 * SCA_CAD_FABRICANTE and commits; otherwise it rolls back. All database calls share one
 * IDbTransaction, but the HTTP calls happen before the commit, so a rollback cannot undo them.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using Microsoft.IdentityModel.Tokens;

using MelveLin.Infra;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Geral;
using MelveLin.Geral.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.SisLog.Modulo;
using MelveLin.ExceptionManager;
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Requests.Geral;

using Newtonsoft.Json;
using RestSharp;

namespace MelveLin.Faturamento.Modulo
{
    public partial class FatClienteModulo : BaseModulo
    {
        /// <summary>
        /// Writes one audit entry for FAT_CLIENTE, passing the before and after objects so the log
        /// helper can record what changed.
        /// </summary>
        private void GravaLogFatCliente(FatClienteModel objAnterior, FatClienteRequestModel request, string tipo, System.Data.IDbTransaction transaction)
        {
            // The record key joins company, dealer and customer with dashes, so Empresa 1, Revenda
            // 2 and Cliente 345 are logged under "1-2-345".
            FuncoesGerais.GravaLogAlteracao(request.Empresa, request.Revenda, tipo, "FAT_CLIENTE", request.Empresa + "-" + request.Revenda + "-" + request.Registro.Cliente, objAnterior, request.Registro, transaction);
        }

        /// <summary>
        /// Keeps the person-type detail tables in line with Fisjur and returns how many detail rows
        /// were created or updated. Deleting the row of the opposite type is not counted. If Fisjur
        /// matches neither branch, or the matching detail object is null, nothing is touched and 0
        /// is returned.
        /// </summary>
        private int GravaPfPj(FatClienteRequestModel request, System.Data.IDbTransaction transaction, FatClienteBaseModel identificadorRegistro)
        {
            // This count is added to the main row count in GravaDados, so saving only a detail row
            // is still enough to commit.
            int retorno = 0;

            // Fisjur values 'F' and 'O' both lead to the natural-person table, and only 'J' leads
            // to the legal-person table. Each branch also needs its detail object in the request.
            bool ehPessoaFisica = "FO".Contains(request.Registro.Fisjur) && request.PessoaFisica != null,
                 ehPessoaJuridica = request.Registro.Fisjur.Equals('J') && request.PessoaJuridica != null;

            // Both modules receive the same DbContext, so their writes go through the same
            // connection and, with the passed transaction, commit or roll back together with the
            // customer row.
            FatPessoaFisicaModulo fatPessoaFisicaModulo = new FatPessoaFisicaModulo(DbContext);

            FatPessoaJuridicaModulo fatPessoaJuridicaModulo = new FatPessoaJuridicaModulo(DbContext);

            // Both request wrappers are built up front with empty records. The branch that runs
            // replaces one Registro with the real data and uses the other wrapper only to carry
            // the key for the delete.
            FatPessoaFisicaRequestModel fatPessoaFisicaRequestModel = new FatPessoaFisicaRequestModel
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                Registro = new FatPessoaFisicaModel()
            };

            FatPessoaJuridicaRequestModel fatPessoaJuridicaRequestModel = new FatPessoaJuridicaRequestModel
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                Registro = new FatPessoaJuridicaModel()
            };

            // Person-type branch: create or update the natural-person row, then remove any
            // legal-person row for the same customer.
            if(ehPessoaFisica)
            {
                fatPessoaFisicaRequestModel.Registro = request.PessoaFisica;

                // An update happens only when an existing customer is being edited and its detail
                // row already exists. A first-time insert, or an edit whose detail row is missing,
                // creates the row.
                if(identificadorRegistro != null && fatPessoaFisicaModulo.ExistePessoaFisica(identificadorRegistro.Cliente))
                {
                    retorno += fatPessoaFisicaModulo.AlteraRegistroFatPessoaFisica(fatPessoaFisicaRequestModel, new FatPessoaFisicaBaseModel()
                    {
                        Cliente = identificadorRegistro.Cliente
                    }, transaction);
                }
                else       
                    retorno += fatPessoaFisicaModulo.CriaRegistroFatPessoaFisica(fatPessoaFisicaRequestModel, transaction);

                // The delete key is the Cliente from the submitted detail object, not
                // request.Registro.Cliente, so the two need to match for the right row to be
                // removed.
                fatPessoaJuridicaRequestModel.Registro.Cliente = request.PessoaFisica.Cliente;

                // Deleting the legal-person row keeps a customer from having both detail types
                // after switching from J to F or O.
                fatPessoaJuridicaModulo.ExcluiRegistroFatPessoaJuridica(fatPessoaJuridicaRequestModel, transaction);
            }
            else if(ehPessoaJuridica)
            {
                // Legal-person branch, the mirror of the one above: create or update the
                // legal-person row, then remove any natural-person row.
                fatPessoaJuridicaRequestModel.Registro = request.PessoaJuridica;

                if(identificadorRegistro != null && fatPessoaJuridicaModulo.ExistePessoaJuridica(identificadorRegistro.Cliente))
                {
                    retorno += fatPessoaJuridicaModulo.AlteraRegistroFatPessoaJuridica(fatPessoaJuridicaRequestModel, new FatPessoaJuridicaBaseModel()
                    {
                        Cliente = identificadorRegistro.Cliente
                    }, transaction);
                }
                else
                    retorno += fatPessoaJuridicaModulo.CriaRegistroFatPessoaJuridica(fatPessoaJuridicaRequestModel, transaction);

                // Same key rule as the other branch: the Cliente of the submitted legal-person
                // object chooses which natural-person row is deleted.
                fatPessoaFisicaRequestModel.Registro.Cliente = request.PessoaJuridica.Cliente;

                fatPessoaFisicaModulo.ExcluiRegistroFatPessoaFisica(fatPessoaFisicaRequestModel, transaction);
            }

            return retorno;
        }

        /// <summary>
        /// Sends the customer's company, dealer and code to the store service through ReshopModulo.
        /// It uses no database transaction, so it is not undone by a later rollback.
        /// </summary>
        private async Task CadastraClienteReshop(FatClienteRequestModel request, string CodigoLoja)
        {
            await ReshopModulo.CadastraCliente(new ReshopCadastraClienteRequest()
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                CodigoCliente = request.Registro.Cliente,
                CodigoLoja = CodigoLoja
            });
        }

        /// <summary>
        /// Gathers the company's data-lake settings and the dealer's identity for the data-lake
        /// payload. It fills defaults for any field the query leaves empty, so callers always get a
        /// model with URL, domain, user, password, CNPJ, Marca and NomeFantasia set.
        /// </summary>
        private DadosDataLakeModel ObterDadosDataLake(FatClienteRequestModel request, System.Data.IDbTransaction transaction)
        {
            // This CNPJ is read on its own, before the join below, so it is still available for
            // the environment check and as a fallback when the joined query returns no row.
            string strCnpj = new GerRevendaModulo().ObterCnpj(request.Empresa, request.Revenda);

            #region Consulta dados DLK

            // The inner joins need the dealer's own customer row and its delivery CEP to exist in
            // FAT_CEP. If either is missing, no row comes back and every field falls back to the
            // defaults below.
            DadosDataLakeModel retorno = DbContext.Obter<DadosDataLakeModel>(@" SELECT  EMP.URL_API_DATALAKE URLApiDatalake,
                                                                                EMP.USR_DATALAKE UsrDatalake,
                                                                                EMP.PWD_DATALAKE PwdDatalake,
                                                                                EMP.DMN_DATALAKE DmnDatalake,
                                                                                REV.CNPJ Cnpj,
                                                                                REV.MARCA Marca,
                                                                                REV.NOME_FANTASIA NomeFantasia,
                                                                                FCP.COD_MUNICIPIO CodMunicipio
                                                                        FROM    GER_REVENDA REV
                                                                        INNER   JOIN GER_EMPRESA EMP
                                                                        ON      REV.EMPRESA = EMP.EMPRESA
                                                                        INNER   JOIN FAT_CLIENTE CLI
                                                                        ON      REV.CLIENTE = CLI.CLIENTE
                                                                        INNER   JOIN FAT_CEP FCP
                                                                        ON      CLI.CEP_ENTREGA = FCP.CEP
                                                                        WHERE   REV.EMPRESA = :Empresa
                                                                        AND     REV.REVENDA = :Revenda", request, transaction);

            // Starting from an empty model lets the fallback steps below fill every field instead
            // of failing on null.
            if(retorno == null)
                retorno = new DadosDataLakeModel();

            #endregion

            #region Ambiente

            // The environment is 'H' when the CNPJ contains the fixed digit run or the trade name
            // matches the pattern, ignoring case; otherwise it is 'P'. The test runs before the
            // NomeFantasia fallback, so a name filled in later is not checked. The 100 ms regex
            // timeout makes a slow match throw instead of hang.
            if(strCnpj.Contains("54517628") || Regex.IsMatch(retorno.NomeFantasia ?? "", "(TESTE|BELTARO|TREINAMENTO)", RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(100)))
                retorno.AmbienteDataLake = 'H';
            else
                retorno.AmbienteDataLake = 'P';

            // The fallbacks apply to each field on its own, so a company with only a URL
            // configured still gets the default domain, user and password.
            if(retorno.URLApiDatalake.IsNullOrEmpty())
                retorno.URLApiDatalake = "https://api.datalake.example/v1/datalake-dry-run/ponds/";

            if(retorno.DmnDatalake.IsNullOrEmpty())
                retorno.DmnDatalake = "apollo";

            if(retorno.UsrDatalake.IsNullOrEmpty())
                retorno.UsrDatalake = "usuario.datalake";

            if(retorno.PwdDatalake.IsNullOrEmpty())
                retorno.PwdDatalake = "<DATALAKE_PASSWORD>";


            if(retorno.Cnpj.IsNullOrEmpty())
                retorno.Cnpj = strCnpj;

            // Marca is the module's own value, read from the base class.
            if(retorno.Marca.IsNullOrEmpty())
                retorno.Marca = Marca;

            // A second dealer lookup, reached only when the joined query gave no trade name.
            if(retorno.NomeFantasia.IsNullOrEmpty())
                retorno.NomeFantasia = new GerRevendaModulo().ObterNomeFantasia(request.Empresa, request.Revenda);
            #endregion

            return retorno;
        }

        /// <summary>
        /// Sends one customer to the data-lake endpoint as a form POST and, on success, flags the
        /// row as sent within the current transaction. The empty catch at the end takes in every
        /// exception, including the one thrown for a transport error, so a data-lake failure never
        /// stops or rolls back the customer save.
        /// </summary>
        private void EnviaCustomersDataLake(FatClienteRequestModel request, System.Data.IDbTransaction transaction)
        {
            string _url = "https://datalake.example/restregistra.php";

            try
            {
                RestClient restClient = new RestClient(_url);

                restClient.Timeout = -1;
                RestRequest restRequest = new RestRequest(Method.POST);

                // The settings are read with the shared transaction, so the query sees the
                // uncommitted customer row that GravaDados just wrote.
                DadosDataLakeModel dadosDataLake = this.ObterDadosDataLake(request, transaction);


                #region Consulta para o Json
                // The left joins keep the customer even without detail, CEP or street-type rows;
                // fields from missing tables come back null. Bound parameters come from
                // request.Registro, so :Cliente is the saved customer's code.
                CustomersDataLakeModel dltItem = DbContext.Obter<CustomersDataLakeModel>(@" SELECT  'offline' Channel,
                                                                                            'concessionárias' Division,
                                                                                            'BR' Country,
                                                                                            FC.CLIENTE DatabaseId,
                                                                                            FC.E_MAIL_TRABALHO EMailTrabalho,
                                                                                            FC.E_MAIL_CASA EMailCasa,
                                                                                            FPF.IDENTIDADE Rg,
                                                                                            FC.DDD_TELEFONE DddTelefone,
                                                                                            FC.TELEFONE Telefone,
                                                                                            FC.DDD_CELULAR DddCelular,
                                                                                            FC.CELULAR Celular,
                                                                                            FC.DDD_FAX DddFax,
                                                                                            FC.FAX Fax,
                                                                                            FC.NOME Name,
                                                                                            CAST(GTV.DES_TIPOVIA  AS CHAR(30)) + ' ' + CAST(FC.LOGRADOURO_ENTREGA AS CHAR(70)) Street,
                                                                                            FC.COMPLEMENTO_ENTREGA Complement,
                                                                                            FC.BAIRRO_ENTREGA District,
                                                                                            FC.MUNICIPIO_ENTREGA City,
                                                                                            FC.CEP_ENTREGA Zipcode,
                                                                                            FC.NUMERO_ENTREGA Number,
                                                                                            FC.UF_ENTREGA State,
                                                                                            FPJ.CGC Cnpj,
                                                                                            CAST(FPF.CPF AS VARCHAR(11)) Cpf,
                                                                                            CASE FC.FISJUR
                                                                                                WHEN 'J' THEN
                                                                                                    FPJ.DTA_FUNDACAO
                                                                                                ELSE
                                                                                                    FPF.DTA_NASCIMENTO
                                                                                            END BirthDate,
                                                                                            FPF.CARTEIRA_HABILITACAO DriverLicense,
                                                                                            CASE FPF.SEXO
                                                                                                WHEN 'F' THEN
                                                                                                    'female'
                                                                                                WHEN 'M' THEN
                                                                                                    'male'
                                                                                            END Gender,
                                                                                            CASE
                                                                                                WHEN FPF.FORMACAO_ACADEMICA = 1 THEN
                                                                                                    'elementary-school'
                                                                                                WHEN FPF.FORMACAO_ACADEMICA = 2 THEN
                                                                                                    'high-school' 
                                                                                                WHEN FPF.FORMACAO_ACADEMICA IN (9, 3) THEN
                                                                                                    'undergraduate'
                                                                                                WHEN FPF.FORMACAO_ACADEMICA = 4 THEN
                                                                                                    'bachelor'
                                                                                                WHEN FPF.FORMACAO_ACADEMICA IN (5, 6) THEN
                                                                                                    'master'
                                                                                                WHEN FPF.FORMACAO_ACADEMICA IN (7, 8) THEN
                                                                                                    'doctor'   
                                                                                            END EducationLevel,
                                                                                            FPF.CARGO JobPosition,
                                                                                            CASE 
                                                                                                WHEN FPF.ESTADO_CIVIL = 0 THEN
                                                                                                    'single'
                                                                                                WHEN FPF.ESTADO_CIVIL IN (1, 2, 3) THEN
                                                                                                    'married'
                                                                                                WHEN FPF.ESTADO_CIVIL = 4 THEN
                                                                                                    'widowed'
                                                                                                WHEN FPF.ESTADO_CIVIL IN (5, 6) THEN
                                                                                                    'divorced'
                                                                                                WHEN FPF.ESTADO_CIVIL = 7 THEN
                                                                                                    'separated'
                                                                                                WHEN FPF.ESTADO_CIVIL = 8 THEN
                                                                                                    'engaged'
                                                                                            END MaritalStatus
                                                                                    FROM    FAT_CLIENTE FC
                                                                                    LEFT    JOIN FAT_PESSOA_JURIDICA FPJ
                                                                                    ON      FC.CLIENTE = FPJ.CLIENTE
                                                                                    LEFT    JOIN FAT_PESSOA_FISICA FPF
                                                                                    ON      FC.CLIENTE   = FPF.CLIENTE
                                                                                    LEFT    JOIN FAT_CEP FCP
                                                                                    ON      FC.CEP_ENTREGA = FCP.CEP
                                                                                    LEFT    JOIN GER_TIPOVIA GTV
                                                                                    ON      FC.TIPOVIA_ENTREGA = GTV.TIPOVIA
                                                                                    WHERE   FC.CLIENTE = :Cliente",
                                                                        request.Registro, transaction);
                // With the customer row missing, nothing is sent and the sent flag is left alone.
                if(dltItem == null)
                    return;

                // This is the same object, not a copy, so Addresses ends up inside dltItem and is
                // serialized with it.
                CustomersDataLakeModel completoDataLake = dltItem;

                // The payload carries one shipping address built from the flat delivery fields.
                completoDataLake.Addresses = new System.Collections.Generic.List<EnderecoDataLakeModel>()
                {
                    new EnderecoDataLakeModel(){
                        // Zip codes are padded to nine digits, so 1310100 becomes "001310100" and
                        // a null zip becomes "000000000".
                        AddressType = "shipping",
                        City = dltItem.City,
                        Country = dltItem.Country,
                        District = dltItem.District,
                        State = dltItem.State,
                        Street = dltItem.Street,
                        Zipcode = (dltItem.Zipcode ?? 0).ToString().PadLeft(9, '0')
                    }
                };

                // Only the document for the customer's type is padded back to its full length: a
                // CNPJ to 14 digits, a CPF to 11. So CPF "12345678" becomes "00012345678". The
                // other field is left as the query returned it.
                if(request.Registro.Fisjur.Equals('J'))
                    dltItem.Cnpj = (dltItem.Cnpj ?? "").PadLeft(14, '0');
                else
                    dltItem.Cpf = (dltItem.Cpf ?? "").PadLeft(11, '0');

                // Home e-mail comes before work e-mail. Each is added only if it contains '@', and
                // the same address in both fields is added twice.
                dltItem.Emails = new System.Collections.Generic.List<string>();
                
                if((dltItem.EMailCasa ?? "").Contains('@'))
                    dltItem.Emails.Add(dltItem.EMailCasa);
                if((dltItem.EMailTrabalho ?? "").Contains('@'))
                    dltItem.Emails.Add(dltItem.EMailTrabalho);

                // A phone is added only when it has at least 8 digits and a positive area code.
                // For example, DDD 11 and 987654321 give "55 11987654321", and DDD 5 is padded to
                // "05".
                dltItem.Phones = new System.Collections.Generic.List<string>();

                if((dltItem.Telefone ?? 0).ToString().Length > 7 && (dltItem.DddTelefone ?? 0) > 0)
                    dltItem.Phones.Add(string.Format("55 {0}{1}", (dltItem.DddTelefone).ToString().PadLeft(2, '0'), (dltItem.Telefone).ToString().PadLeft(8, '0')));

                if((dltItem.Celular ?? 0).ToString().Length > 7 && (dltItem.DddCelular ?? 0) > 0)
                    dltItem.Phones.Add(string.Format("55 {0}{1}", (dltItem.DddCelular).ToString().PadLeft(2, '0'), (dltItem.Celular).ToString().PadLeft(8, '0')));

                // Store brand and CNPJ come from the dealer settings, not the customer row, and
                // are sent inside the JSON body.
                dltItem.StoreBrand = dadosDataLake.Marca;
                dltItem.StoreCnpj = dadosDataLake.Cnpj;

                #endregion

                #region Preenchimento do Body

                // These go out as form parameters of the POST. The customer itself travels as a
                // JSON string in bodyJson, and the dealer details are plain fields next to it.
                restRequest.AddParameter("operacao", "customers");
                restRequest.AddParameter("company", dadosDataLake.NomeFantasia);                                        //Nome da "company/revenda" // revenda.nome_fantasia where empresa = codempresa and revenda = codrevenda
                // Each send does another dealer lookup for the legal name.
                restRequest.AddParameter("razao", new GerRevendaModulo().ObterInformacoesRevenda(request.Empresa, request.Revenda).RazaoSocial);                                         //Razao Social da "company/revenda"
                restRequest.AddParameter("ibge", dadosDataLake.CodMunicipio);                                            //codigo ibge da revenda  //  fat_cep.cod_municipio where empresa = codempresa  and revenda = codrevenda

                // ExecuteScalar returns the first VERSAO of the rows marked as updated. It uses
                // the shared transaction like the other queries.
                restRequest.AddParameter("versao", DbContext.ExecuteScalar<string>(@"  SELECT  VERSAO
                                                                                        FROM    GER_DBVERSAO
                                                                                        WHERE   ATUALIZADO = 'S'", null, transaction));
                restRequest.AddParameter("CNPJ", dadosDataLake.Cnpj);     //company cnpj where empresa = codempresa  and revenda = codrevenda
                // referenceDate is today's date at midnight and dateTime is the current local
                // time, both taken when the request is built.
                restRequest.AddParameter("referenceDate", DateTime.Now.Date);
                restRequest.AddParameter("dateTime", DateTime.Now);
                restRequest.AddParameter("bodyJson", JsonConvert.SerializeObject(dltItem));

                #endregion

                // The call is synchronous, so GravaDados waits for the remote answer before it
                // commits.
                var beltaroPostResponse = restClient.Execute(restRequest);

                // A transport error throws here, but the throw is caught by this method's empty
                // catch, so it only skips the sent-flag update.
                if(beltaroPostResponse.ErrorMessage.IsAny())
                    throw new BeltaroException($"Erro ao enviar Beltaro DLK: [{beltaroPostResponse.ErrorMessage}]", null, 412);

                // The row is marked as sent only after a successful POST, within this transaction.
                if(beltaroPostResponse.IsSuccessful)
                    DbContext.Execute(@"   UPDATE  FAT_CLIENTE
                                        SET     ENVIADO_DATALAKE = 'S',
                                                DTA_ENVIADO_DATALAKE = :DtaEnviadoDatalake
                                        WHERE   CLIENTE = :Cliente", new { Cliente = request.Registro.Cliente, DtaEnviadoDatalake = DateTime.Now }, transaction);
            }
            catch
            {}
        }

        /// <summary>
        /// Registers the customer with the store service only when the dealer has a setup row whose
        /// UtilizaReshop is 'S'. A missing row or a null flag, which reads as 'N', skips the call.
        /// </summary>
        private void RealizaCadastroReshop(FatClienteRequestModel request)
        {
            var cadastroLojaReshop = new GerCadastroReshopModulo().ObterCadastroReshop(request.Empresa, request.Revenda);

            if(cadastroLojaReshop != null)
            {
                if (cadastroLojaReshop.UtilizaReshop.GetValueOrDefault('N').Equals('S'))
                {
                    // Wait blocks until the async call ends. A failure comes back as an exception
                    // that GravaDados catches, which rolls back the whole save, unlike a data-lake
                    // failure.
                    CadastraClienteReshop(request, cadastroLojaReshop.TenantId.ToString()).Wait();
                }
            }
        }

        /// <summary>
        /// Keeps the manufacturer-customer row for dealers whose Marca is exactly "SCA". The row is
        /// active when the request marks the customer as a manufacturer customer and inactive
        /// otherwise.
        /// </summary>
        private void GravaRegistroCadFabriante(FatClienteRequestModel request, System.Data.IDbTransaction transaction)
        {
            string situacao = request.ClienteFabricante ? "A" : "I";

            // The inactivation date is set only for inactive rows; an active row gets null.
            DateTime? dtaInativacao = request.ClienteFabricante ? (DateTime?)null : DateTime.Now;

            if(Marca.Equals("SCA"))
            {
                // The existence test reads COD_FABRICANTE and checks it is above zero, so both a
                // missing row and a code of 0 lead to the insert.
                if(DbContext.ExecuteScalar<int>(@"SELECT  COD_FABRICANTE
                                                    FROM    SCA_CAD_FABRICANTE
					                                WHERE   COD_FABRICANTE = :Cliente", request.Registro, transaction) > 0)
                {
                    // The status filter makes this a no-op when the status is unchanged, so
                    // repeated inactive saves keep the first DTA_INATIVACAO instead of overwriting
                    // it.
                    DbContext.Execute(@"   UPDATE  SCA_CAD_FABRICANTE
                                            SET     SITUACAO = :Situacao,
                                                    DTA_INATIVACAO = :DtaInativacao
                                            WHERE   COD_FABRICANTE = :Cliente
                                            AND     SITUACAO <> :Situacao", new { Cliente = request.Registro.Cliente, Situacao = situacao, DtaInativacao = dtaInativacao }, transaction);
                }
                else
                {
                    DbContext.Execute(@"   INSERT  INTO SCA_CAD_FABRICANTE
                                                    (COD_FABRICANTE, SITUACAO, DTA_INATIVACAO)
                                            VALUES  (:Cliente, :Situacao, :DtaInativacao)", new { Cliente = request.Registro.Cliente, Situacao = situacao, DtaInativacao = dtaInativacao }, transaction);
                }

            }
        }

        /// <summary>
        /// Saves a customer with the caller's SQL. A null identificadorRegistro means insert; a
        /// non-null one means update of that customer. It returns a message saying whether rows
        /// changed. It always ends the transaction itself, by commit or rollback, even when the
        /// caller supplied it.
        /// </summary>
        private string GravaDados(string sql, FatClienteRequestModel request, System.Data.IDbTransaction transaction, FatClienteBaseModel identificadorRegistro = null)
        {
            // Without a caller transaction a new one is opened, so every step below still shares
            // one unit of work.
            if(transaction == null)
                transaction = DbContext.BeginTrasaction();

            try
            {
                int retorno = 0;

                string msg = "gravado";

                // Update path: the current row is read before the UPDATE runs, so the audit log
                // gets the real before-state.
                if(identificadorRegistro != null)
                {
                    msg = "atualizado";

                    var objetoAnterior = GetFatCliente(identificadorRegistro.Cliente, transaction);

                    // FatClienteUpdateModel joins the new values with the identifier, so the SQL
                    // can bind both the SET columns and the WHERE key.
                    retorno = DbContext.Execute(sql, new FatClienteUpdateModel(request.Registro, identificadorRegistro), transaction);

                    // Audit and event logs are written only when the UPDATE hit a row; an edit
                    // that matched nothing leaves no log entry.
                    if(retorno > 0)
                    {
                        GravaLogFatCliente(objetoAnterior, request, "A", transaction);
                        if (Marca.Contains("SCA"))
                        {
                            SisLogSingleton.GravarLog(new DTO.Models.SisLog.SisLogBaseModel
                            {
                                Empresa = request.Empresa,
                                Revenda = request.Revenda,
                                Descricao = $"Alteração no cadastro do cliente: {request.Registro.Cliente}",
                                Processo = DTO.Models.SisLog.EnumListaProcessos.ScaniaScrm,
                                Operacao = (int)DTO.Models.SisLog.EnumListaOperacoesScaniaScrm.AtualizacaoCliente
                            }, DTO.Models.SisLog.EnumListaSeveridades.Notificacao);
                        }
                    }
                }
                else
                {
                    // Insert path: the record itself is the parameter object. The audit entry uses
                    // an empty model as the before-state and is written whatever the row count.
                    retorno = DbContext.Execute(sql, request.Registro, transaction);

                    GravaLogFatCliente(new FatClienteModel(), request, "I", transaction);

                    if (Marca.Contains("SCA"))
                    {
                        SisLogSingleton.GravarLog(new DTO.Models.SisLog.SisLogBaseModel
                        {
                            Empresa = request.Empresa,
                            Revenda = request.Revenda,
                            Descricao = $"Incluído novo cliente: {request.Registro.Cliente}",
                            Processo = DTO.Models.SisLog.EnumListaProcessos.ScaniaScrm,
                            Operacao = (int)DTO.Models.SisLog.EnumListaOperacoesScaniaScrm.InclusaoCliente
                        }, DTO.Models.SisLog.EnumListaSeveridades.Notificacao);
                    }
                }

                // Detail rows add to the count. For example, an update touching 0 customer rows
                // but 1 natural-person row gives 1, which still commits with "atualizado".
                retorno += GravaPfPj(request, transaction, identificadorRegistro);

                // Follow-up steps run only when something was written. Their order matters: the
                // data-lake send and store registration happen before the commit, and any
                // exception up to CommitTransaction rolls back everything written here.
                if(retorno > 0)
                {
                    EnviaCustomersDataLake(request, transaction);

                    RealizaCadastroReshop(request);

                    // For every Marca not containing "HON", the ENVIADO_H3S flag is reset to 'N'
                    // on each successful save, so the customer is marked as not yet sent.
                    if (!Marca.Contains("HON"))
                    {
                        DbContext.Execute(@"   UPDATE  FAT_CLIENTE
                                                SET     ENVIADO_H3S = 'N'
                                                WHERE   CLIENTE = :Cliente", request.Registro, transaction);
                    }

                    GravaRegistroCadFabriante(request, transaction);
                    
                    DbContext.CommitTransaction(transaction);

                    return "Registro " + msg + " com sucesso";
                }
                else
                {
                    // Nothing changed, so the transaction is rolled back and the message says so
                    // with the same verb, for example "Nenhum registro foi gravado".
                    DbContext.RollbackTransaction(transaction);

                    return "Nenhum registro foi " + msg;
                }
            }
            catch(Exception ex)
            {
                // Any failure, including one from CommitTransaction itself, rolls back and is
                // rethrown as a status-500 error that carries the original message and a stack
                // trace with file information.
                DbContext.RollbackTransaction(transaction);

                throw new BeltaroException(
                    "Erro ao realizar a operação",
                    ex.Message,
                    new System.Diagnostics.StackTrace(true),
                    500
                );
            }
        }
    }
}
