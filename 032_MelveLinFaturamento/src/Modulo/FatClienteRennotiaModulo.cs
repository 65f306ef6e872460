/*
 * Reads and updates customer records in FAT_CLIENTE and its person, company and contact tables so
 * they can be sent to Rennotia. The SQL is built for either Oracle or another dialect, and each
 * call checks DbContext.IsOracle() again. ObterClientesEnvioRennotia selects the ids of one origin
 * company's customers, filtered by change date or by a pending flag. ObterAccount, ObterContact
 * and ObterBusinessGroup read one customer's data into DTOs. UpdateIdcRennotia stores an IDC
 * value, which ObterAccount later reads back as IdcString, and UpdateEnvioRennotia sets the flag
 * that the pending filter tests.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.DTO.Models.Fabrica.Ralretor;
using MelveLin.DTO.Models.Fabrica.Drabetix;
using MelveLin.DTO.Models.Fabrica.Ford;
using MelveLin.DTO.Models.Fabrica.VW;
using MelveLin.DTO.Models.Fabrica.Renault;
using MelveLin.Utils;
using Newtonsoft.Json;

namespace MelveLin.Faturamento.Modulo
{
    /// <summary>
    /// Holds no state of its own; every method runs its SQL through the DbContext inherited from
    /// BaseModulo.
    /// </summary>
    public class FatClienteRennotiaModulo : BaseModulo
    {
        public FatClienteRennotiaModulo() : this(null)
        {
        }

        public FatClienteRennotiaModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// Only a customer whose SISTEMATICA is 'N' or null is changed, so repeated calls keep the
        /// first DTA_CADASTRO_SISTEMATICA and leave customers already at 'S' untouched; no
        /// transaction is passed here, unlike the other updates.
        /// </summary>
        public void AtualizaCadastroSistematicaCliente(DateTime dataCadastro, long cliente)
        {
            DbContext.Execute(
            @" UPDATE FAT_CLIENTE 
                   SET SISTEMATICA = 'S',
                       DTA_CADASTRO_SISTEMATICA = :dataCadastro
                 WHERE (SISTEMATICA = 'N'
                    OR  SISTEMATICA IS NULL)
                   AND CLIENTE = :cliente ",
                new { dataCadastro, cliente },
                null
            );
        }

        /// <summary>
        /// ENVIO_RENNOTIA = 'S' takes the customer out of the pending lists in ObterClientesEnvioRennotia.
        /// Pass the same transaction used for UpdateIdcRennotia so both changes are committed together.
        /// </summary>
        public void UpdateEnvioRennotia(long cliente, IDbTransaction transaction = null)
        {
            // A customer id with no matching row changes no rows.
            var sql = @"UPDATE FAT_CLIENTE
                           SET ENVIO_RENNOTIA = 'S'
                           WHERE CLIENTE = :Cliente";

            DbContext.Execute(sql, new { Cliente = cliente }, transaction);
        }

        public void UpdateIdcRennotia(long cliente, string idc, IDbTransaction transaction = null)
        {
            // Overwrites IDC_RENNOTIA without checking its previous value; the stored value comes
            // back from ObterAccount as IdcString.
            var sql = @" UPDATE FAT_CLIENTE
                            SET IDC_RENNOTIA = :IDC
                            WHERE CLIENTE = :Cliente";

            DbContext.Execute(sql, new { Cliente = cliente, IDC = idc }, transaction);
        }

        /// <summary>
        /// The request object itself is the parameter source, so its property names must match
        /// :Empresa, :DataI, :DataF and :Cliente; DataI and DataF are also rewritten on the
        /// request, so the caller sees the normalised values afterwards.
        /// </summary>
        public List<long> ObterClientesEnvioRennotia(EnviaCadastroClienteRequest request, IDbTransaction transaction = null)
        {
            var sql = @" SELECT C.CLIENTE Cliente
                            FROM FAT_CLIENTE C 
                            WHERE C.EMPRESA_ORIGEM = :Empresa ";
            var where = "";

            // Manual mode filters on DTA_ULTIMA_ALTERACAO, and each date bound is applied only
            // when it is supplied.
            if (request.EnvioManual)
            {
                if (request.DataI.HasValue)
                {
                    // Truncating to midnight makes the lower bound include the whole first day.
                    request.DataI = request.DataI.Value.Date;
                    where += "AND C.DTA_ULTIMA_ALTERACAO >= :DataI ";
                }
                if (request.DataF.HasValue)
                {
                    // Extends the upper bound to the last second of its day, so a DataF at 14:30
                    // becomes 23:59:59 that day and changes made later that afternoon still match.
                    request.DataF = request.DataF.Value.Date
                                                       .AddHours(23)
                                                       .AddMinutes(59)
                                                       .AddSeconds(59);
                    where += "AND C.DTA_ULTIMA_ALTERACAO <= :DataF ";
                }

                // && binds tighter than ||, so this reads "pending flag requested, or no dates at
                // all". With only DataI and EnviaClientesPendentes "N", customers already sent are
                // returned again; with neither date, only customers whose ENVIO_RENNOTIA is 'N' or
                // null are returned.
                if (request.EnviaClientesPendentes == "S" ||
                   !request.DataI.HasValue && !request.DataF.HasValue)
                {
                    where += "AND COALESCE ( C.ENVIO_RENNOTIA, 'N' ) = 'N' ";
                }
            }
            else
            {
                where += "AND COALESCE ( C.ENVIO_RENNOTIA, 'N' ) = 'N' ";
                // Automatic mode always limits the list to pending customers and, when a Cliente
                // is given, to that single customer.
                if (request.Cliente.HasValue)
                {
                    where += "AND C.CLIENTE = :Cliente";
                }
            }

            sql += where;

            // Returns only the CLIENTE column as a list of longs.
            return DbContext.ObterListaScalar<long>(sql, request, transaction);
        }

        public AccountDto ObterAccount(long cliente, IDbTransaction transaction = null)
        {
            // ConcatDB and CastCnpj pick dialect-specific SQL fragments that are spliced into the
            // query text, not bound as parameters.
            var concatDb = ConcatDB();
            // Left-pads the CPF with zeros to 11 characters in either dialect, so a stored 1234567
            // becomes 00001234567.
            var castCpf = DbContext.IsOracle() ? "LPAD ( CAST ( PF.CPF AS VARCHAR(11) ), 11, '0' )" : "RIGHT ( REPLICATE ( '0', 11 ) + CAST ( PF.CPF AS VARCHAR(11) ), 11 )";
            var castCnpj = CastCnpj();
            // Address1 takes its columns from ENDERECO_MALA first and falls back to
            // ENDERECO_COBRANCA, while Address2 uses the reverse priority; in both, 1 picks the
            // *_ENTREGA columns and 2 picks the *_COBRANCA columns. For example, MALA=2 and
            // COBRANCA=1 gives Address1 from the *_COBRANCA columns with type code 3, and Address2
            // from the *_ENTREGA columns. When neither field is 1 or 2, every address value is
            // null. A phone is formatted as "(DDD) number" only when both parts are non-null. The
            // person and company tables are outer-joined, so a missing row leaves the documents
            // null. FORMA_CONTATO_PREFERIDA maps 2 to 2, maps 1, 3 and 4 to 3, and maps anything
            // else to 1.
            var sql = $@"SELECT C.NOME Name
                                ,CASE C.FISJUR WHEN 'F' THEN {castCpf} ELSE {castCnpj} END SmtStDocumento
                                ,CASE C.FISJUR WHEN 'J' THEN {castCnpj} END SmtStCnpj
                                ,CASE C.FISJUR WHEN 'F' THEN {castCpf} END SmtStCpf
                                ,CASE C.FISJUR WHEN 'F' THEN 1 ELSE 2 END SmtOpTipo -- 1=Pessoa_Física; 2=Pessoa_Jurídica
                                ,C.IDC_RENNOTIA IdcString
                                ,2 AccountCategoryCode	-- 2=Padrão
                                ,1 AccountClassificationCode -- 1=Valor_Padrão
                                ,1 AccountRatingCode -- 1=Valor_Padrão
                                ,1 Address1FreightTermsCode -- 1=FOB, 2=Frete_Gratuito
                                ,4 Address1ShippingMethodCode -- 1=DHL, 2=FedEx, 3=UPS, 4=Correio_Comum, 5=Cliente_Retira_no_Local, 6=Transportadora, 7=SEDEX
                                ,CASE WHEN C.ENDERECO_MALA IN ( 1, 2 ) THEN 3 WHEN C.ENDERECO_COBRANCA IN ( 1, 2 ) THEN 1 END Address1AddressTypeCode -- 1=Fatura, 2=Remessa, 3=Primário, 4=Outro
                                ,CASE WHEN C.ENDERECO_MALA = 1 THEN C.CEP_ENTREGA WHEN C.ENDERECO_MALA = 2 THEN C.CEP_COBRANCA WHEN C.ENDERECO_COBRANCA = 1 THEN C.CEP_ENTREGA WHEN C.ENDERECO_COBRANCA = 2 THEN C.CEP_COBRANCA END Address1PostalCode
                                ,CASE WHEN C.ENDERECO_MALA = 1 THEN C.TIPOVIA_ENTREGA WHEN C.ENDERECO_MALA = 2 THEN C.TIPOVIA_COBRANCA WHEN C.ENDERECO_COBRANCA = 1 THEN C.TIPOVIA_ENTREGA WHEN C.ENDERECO_COBRANCA = 2 THEN C.TIPOVIA_COBRANCA END Address1Name
                                ,CASE WHEN C.ENDERECO_MALA = 1 THEN C.LOGRADOURO_ENTREGA WHEN C.ENDERECO_MALA = 2 THEN C.LOGRADOURO_COBRANCA WHEN C.ENDERECO_COBRANCA = 1 THEN C.LOGRADOURO_ENTREGA WHEN C.ENDERECO_COBRANCA = 2 THEN C.LOGRADOURO_COBRANCA END Address1Line1
                                ,CASE WHEN C.ENDERECO_MALA = 1 THEN C.COMPLEMENTO_ENTREGA WHEN C.ENDERECO_MALA = 2 THEN C.COMPLEMENTO_COBRANCA WHEN C.ENDERECO_COBRANCA = 1 THEN C.COMPLEMENTO_ENTREGA WHEN C.ENDERECO_COBRANCA = 2 THEN C.COMPLEMENTO_COBRANCA END Address1Line2
                                ,CASE WHEN C.ENDERECO_MALA = 1 THEN C.BAIRRO_ENTREGA WHEN C.ENDERECO_MALA = 2 THEN C.BAIRRO_COBRANCA WHEN C.ENDERECO_COBRANCA = 1 THEN C.BAIRRO_ENTREGA WHEN C.ENDERECO_COBRANCA = 2 THEN C.BAIRRO_COBRANCA END Address1Line3
                                ,CASE WHEN C.ENDERECO_MALA = 1 THEN C.MUNICIPIO_ENTREGA WHEN C.ENDERECO_MALA = 2 THEN C.MUNICIPIO_COBRANCA WHEN C.ENDERECO_COBRANCA = 1 THEN C.MUNICIPIO_ENTREGA WHEN C.ENDERECO_COBRANCA = 2 THEN C.MUNICIPIO_COBRANCA END Address1City
                                ,CASE WHEN C.ENDERECO_MALA = 1 THEN C.UF_ENTREGA WHEN C.ENDERECO_MALA = 2 THEN C.UF_COBRANCA WHEN C.ENDERECO_COBRANCA = 1 THEN C.UF_ENTREGA WHEN C.ENDERECO_COBRANCA = 2 THEN C.UF_COBRANCA END Address1StateOrProvince
                                ,1 Address2FreightTermsCode -- 1=Valor_Padrão
                                ,1 Address2ShippingMethodCode -- 1=Valor_Padrão
                                ,1 Address2AddressTypeCode -- 1=Valor_Padrão
                                ,CASE WHEN C.ENDERECO_COBRANCA = 1 THEN C.CEP_ENTREGA WHEN C.ENDERECO_COBRANCA = 2 THEN C.CEP_COBRANCA WHEN C.ENDERECO_MALA = 1 THEN C.CEP_ENTREGA WHEN C.ENDERECO_MALA = 2 THEN C.CEP_COBRANCA END Address2PostalCode
                                ,CASE WHEN C.ENDERECO_COBRANCA = 1 THEN C.TIPOVIA_ENTREGA WHEN C.ENDERECO_COBRANCA = 2 THEN C.TIPOVIA_COBRANCA WHEN C.ENDERECO_MALA = 1 THEN C.TIPOVIA_ENTREGA WHEN C.ENDERECO_MALA = 2 THEN C.TIPOVIA_COBRANCA END Address2Name
                                ,CASE WHEN C.ENDERECO_COBRANCA = 1 THEN C.LOGRADOURO_ENTREGA WHEN C.ENDERECO_COBRANCA = 2 THEN C.LOGRADOURO_COBRANCA WHEN C.ENDERECO_MALA = 1 THEN C.LOGRADOURO_ENTREGA WHEN C.ENDERECO_MALA = 2 THEN C.LOGRADOURO_COBRANCA END Address2Line1
                                ,CASE WHEN C.ENDERECO_COBRANCA = 1 THEN C.COMPLEMENTO_ENTREGA WHEN C.ENDERECO_COBRANCA = 2 THEN C.COMPLEMENTO_COBRANCA WHEN C.ENDERECO_MALA = 1 THEN C.COMPLEMENTO_ENTREGA WHEN C.ENDERECO_MALA = 2 THEN C.COMPLEMENTO_COBRANCA END Address2Line2
                                ,CASE WHEN C.ENDERECO_COBRANCA = 1 THEN C.BAIRRO_ENTREGA WHEN C.ENDERECO_COBRANCA = 2 THEN C.BAIRRO_COBRANCA WHEN C.ENDERECO_MALA = 1 THEN C.BAIRRO_ENTREGA WHEN C.ENDERECO_MALA = 2 THEN C.BAIRRO_COBRANCA END Address2Line3
                                ,CASE WHEN C.ENDERECO_COBRANCA = 1 THEN C.MUNICIPIO_ENTREGA WHEN C.ENDERECO_COBRANCA = 2 THEN C.MUNICIPIO_COBRANCA WHEN C.ENDERECO_MALA = 1 THEN C.MUNICIPIO_ENTREGA WHEN C.ENDERECO_MALA = 2 THEN C.MUNICIPIO_COBRANCA END Address2City
                                ,CASE WHEN C.ENDERECO_COBRANCA = 1 THEN C.UF_ENTREGA WHEN C.ENDERECO_COBRANCA = 2 THEN C.UF_COBRANCA WHEN C.ENDERECO_MALA = 1 THEN C.UF_ENTREGA WHEN C.ENDERECO_MALA = 2 THEN C.UF_COBRANCA END Address2StateOrProvince
                                ,CASE WHEN C.DDD_TELEFONE IS NOT NULL AND C.TELEFONE IS NOT NULL THEN '(' {concatDb} C.DDD_TELEFONE {concatDb} ') ' {concatDb} C.TELEFONE END Telephone1
                                ,CASE WHEN C.DDD_CELULAR IS NOT NULL AND C.CELULAR IS NOT NULL THEN '(' {concatDb} C.DDD_CELULAR {concatDb} ') ' {concatDb} C.CELULAR END Telephone2
                                ,CASE WHEN C.DDD_FAX IS NOT NULL AND C.FAX IS NOT NULL THEN '(' {concatDb} C.DDD_FAX {concatDb} ') ' {concatDb} C.FAX END Fax
                                ,C.E_MAIL_CASA EmailAddress1
                                ,C.E_MAIL_TRABALHO EmailAddress2
                                ,CASE WHEN C.CLIFOR IN ( 'C', 'A' ) THEN 1 ELSE 2 END BusinessTypeCode -- 1=Cliente; 2=Concessionária; => A -> Ambos  C -> Cliente  F -> Fornecedor  R -> Revenda
                                ,1 CustomerSizeCode -- 1=Valor_Padrão
                                ,CASE WHEN C.CLIFOR IN ( 'C', 'A' ) THEN 3 WHEN C.CLIFOR IN ( 'F' ) THEN 10 ELSE 9 END CustomerTypeCode -- 3=Cliente; 10=Fornecedor1; 9=Revendedor; => A -> Ambos  C -> Cliente  F -> Fornecedor  R -> Revenda
                                --,30 IndustryCode -- 30=Veículos_e_Peças
                                ,CASE C.FORMA_CONTATO_PREFERIDA WHEN 1 THEN 3 WHEN 2 THEN 2 WHEN 3 THEN 3 WHEN 4 THEN 3 ELSE 1 END PreferredContactMethodCode -- 1=Qualquer_uma; 2=Email; 3=Telefone; 4=Fax; 5=Correio; => 1 -> Telefone  2 -> E-mail  3 -> SMS  4 -> WhatsApp
                                ,1 StateCode -- 1=Ativo
                                ,1 StatusCode -- 1=Ativo
                                ,1 TerritoryCode -- 1=Valor_Padrão
                            FROM FAT_CLIENTE C 
                                LEFT OUTER JOIN FAT_PESSOA_FISICA PF ON PF.CLIENTE = C.CLIENTE
                                LEFT OUTER JOIN FAT_PESSOA_JURIDICA PJ ON PJ.CLIENTE = C.CLIENTE
                            WHERE C.CLIENTE = :Cliente ";

            // Binds only :Cliente and maps the selected column aliases onto AccountDto properties.
            return DbContext.Obter<AccountDto>(sql, new { Cliente = cliente }, transaction);
        }

        /// <summary>
        /// Returns one ContactDto per FAT_CLIENTE_CONTATO row of the customer; here the mobile
        /// number is Telephone1 and the landline is Telephone2, the reverse of ObterAccount.
        /// </summary>
        public List<ContactDto> ObterContact(long cliente, IDbTransaction transaction = null)
        {
            var concatDb = ConcatDB();
            var sql = $@"SELECT C.NOME_CONTATO Fullname
                                ,CASE WHEN C.DDD_CELULAR IS NOT NULL AND C.CELULAR IS NOT NULL THEN '(' {concatDb} C.DDD_CELULAR {concatDb} ') ' {concatDb} C.CELULAR END Telephone1
                                ,CASE WHEN C.DDD_TELEFONE IS NOT NULL AND C.TELEFONE IS NOT NULL THEN '(' {concatDb} C.DDD_TELEFONE {concatDb} ') ' {concatDb} C.TELEFONE END Telephone2
								,C.E_MAIL EmailAddress1
								,CASE WHEN C.SEXO = 'M' THEN 1 WHEN C.SEXO = 'F' THEN 2 END GenderCode -- 1=Masculino; 2=Feminino;
								,1 CustomerTypeCode -- 1=Valor_Padrão
                                ,3 Address1AddressTypeCode -- 3=Primário
                                ,1 Address1FreightTermsCode -- 1=FOB
                                ,1 Address1ShippingMethodCode -- 2=Frete_Gratuito
                                ,1 StateCode -- 1=Ativo
                            FROM FAT_CLIENTE_CONTATO C
                            WHERE C.CLIENTE = :Cliente ";

            return DbContext.ObterLista<ContactDto>(sql, new { Cliente = cliente }, transaction);
        }

        /// <summary>
        /// Reads only the GRUPO_EMPRESARIAL text of the customer, mapped to SmName.
        /// </summary>
        public BusinessGroupDto ObterBusinessGroup(long cliente, IDbTransaction transaction = null)
        {
            var sql = @"SELECT C.GRUPO_EMPRESARIAL SmName
                            FROM FAT_CLIENTE C 
                            WHERE C.CLIENTE = :Cliente ";

            return DbContext.Obter<BusinessGroupDto>(sql, new { Cliente = cliente }, transaction);
        }

        /// <summary>
        /// Returns the string concatenation operator spliced into the phone expressions: "+" when
        /// the database is not Oracle, "||" for Oracle.
        /// </summary>
        private string ConcatDB()
        {
            if (!DbContext.IsOracle())
                return "+";

            return "||";
        }

        /// <summary>
        /// Left-pads the CNPJ to 14 characters with zeros; the fragment refers to the alias PJ, so
        /// it only works inside a query that joins FAT_PESSOA_JURIDICA as PJ.
        /// </summary>
        private string CastCnpj()
        {
            if (!DbContext.IsOracle())
                return "RIGHT ( REPLICATE ( '0', 14 ) + CAST ( PJ.CGC AS VARCHAR(14) ), 14 )";

            return "LPAD ( CAST ( PJ.CGC AS VARCHAR(14) ), 14, '0' )";
        }
    }
}
