/*
 * Builds and runs SQL searches over customer records in FAT_CLIENTE, joined with the individual
 * (FAT_PESSOA_FISICA) and company (FAT_PESSOA_JURIDICA) tables: a document/name/phone search, a
 * plate search, two similar-contact searches, a counter attendance search and a company-only list.
 * Each public search turns the filled fields of its request into WHERE fragments, splices them
 * into a query string, and hands that string and the request to DbContext.ObterLista, where :Name
 * placeholders refer to members of the request. Shared builders supply the pieces. RetornaSql
 * gives the customer column list. UltimoContatoSql and RetornaSqlOficina add correlated subquery
 * columns, and SqlWhereBuscaCliente and MontaFiltroBuscaCliente give the filters. Several builders
 * change the request they receive (prefix patterns, trimmed documents, a client code looked up
 * from a contact), and those changes stay on the caller's object.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Requests.Geral;
using MelveLin.DTO.Results.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra.Modulos;
using System.Diagnostics;

namespace MelveLin.Geral.Modulo
{
    /// <summary>
    /// Classe responsável por buscar os dados da consulta de clientes
    /// </summary>
    public class ConsultaClientesModulo : BaseModulo
    {
        /// <summary>
        /// Metodo que busca os clientes com Pessoa Física ou Pessoa Jurídica 
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public List<ConsultaClientesModel> PostBuscaCliente(BuscaCliente model)
        {
            // The three fragments are spliced into a three-branch UNION below. wherePessoaFisica
            // goes into the FAT_PESSOA_FISICA branch, wherePessoaJuridica into the
            // FAT_PESSOA_JURIDICA branch, and where into all three. Each fragment starts with "
            // and " because every branch already has a WHERE to extend.
            var where = "";
            var wherePessoaFisica = "";
            var wherePessoaJuridica = "";
            // An empty CpfCGC leaves both document fragments empty, which in turn leaves groupby
            // empty below.
            if (!string.IsNullOrEmpty(model.CpfCGC))
            {
                // Up to 11 characters, the value may be either a CPF or a CGC, so both branches
                // compare against :CpfCGC; a longer value takes the else path. Example:
                // "12345678901" (11 characters) searches both tables, while "12345678000199" (14)
                // goes to the else branch.
                if (model.CpfCGC.Length <= 11)
                {
                    wherePessoaFisica = " and FPF.CPF = :CpfCGC ";
                    wherePessoaJuridica = " and FPJ.CGC = :CpfCGC ";
                }
                else
                {
                    // The individual branch then only matches a CPF equal to '-1' instead of the
                    // typed value, so results for a long value come from the company branch.
                    wherePessoaFisica = " and FPF.CPF = '-1' ";
                    wherePessoaJuridica = " and FPJ.CGC = :CpfCGC ";
                }
            }
            // The name is a prefix match: it is uppercased, quotes are doubled by EscapaSql and %
            // is appended, so "o'neil" becomes FC.NOME like 'O''NEIL%'. It is written into the SQL
            // as a literal, not as a :parameter.
            if (!string.IsNullOrEmpty(model.Nome))
                where += " and FC.NOME like '" + EscapaSql(model.Nome.ToUpper()) + "%' ";

            // One number is tried against both the landline and the mobile column; DDD columns are
            // not checked here. :Telefone names the Telefone member of the model passed with the
            // SQL.
            if (model.Telefone != null)
                where += " and ((FC.TELEFONE = :Telefone) or (FC.CELULAR = :Telefone)) ";

            // With no name, phone or document, the whole filter becomes LIKE NULL, which SQL never
            // evaluates as true. Every branch then returns no rows instead of the whole customer
            // table.
            if (string.IsNullOrEmpty(model.Nome) && model.Telefone == null && string.IsNullOrEmpty(model.CpfCGC))
                where = " and FC.NOME like NULL ";

            // This runs after the empty-search guard and replaces where outright. When the flag is
            // true, the name, phone and LIKE NULL conditions are dropped. Only the supplier flag
            // applies, plus the document fragments and the inactive filter added below. A null
            // flag counts as false.
            if (model.BuscaFornecedoreServicoTerceiro.GetValueOrDefault(false))
                where = " and FC.FORNEC_SERVICO_TERCEIRO = 'S' ";

            // groupby only feeds the third UNION branch, the customers present in neither the
            // individual nor the company table.
            var groupby = "";
            // Both document fragments are set together whenever CpfCGC is filled. A document
            // search therefore also adds FC.CLIENTE = '-1' to the third branch, which has no CPF
            // or CGC column to test, limiting that branch to a client code of -1.
            if (!string.IsNullOrEmpty(wherePessoaFisica) && !string.IsNullOrEmpty(wherePessoaJuridica))
                groupby = " AND FC.CLIENTE = '-1' ";

            where += " and ((FC.INATIVO_CONSULTAS = 'N') or (FC.INATIVO_CONSULTAS is null)) ";

            // The outer select renames the union's columns for ConsultaClientesModel. The first
            // two branches take CPF or CGC (and DN) from their joined table and fill the other
            // document column with null. The third lists customers with neither record, with all
            // document columns null. UNION drops identical rows, and order by 2 sorts by name.
            var sql = $@"select 
                                      FP.CLIENTE            as Cliente,
                                      FP.NOME               as Nome,
                                      FP.LOGRADOURO_ENTREGA as LogradouroEntrega,
                                      FP.CPF                as Cpf,
                                      FP.CGC                as Cgc,
                                      FP.MUNICIPIO_ENTREGA  as MunicipioEntrega,
                                      FP.BLOQUEIO_CREDITO   as BloqueioCredito,
                                      FP.UF_ENTREGA         as UfEntrega,
                                      FP.DDD_TELEFONE       as DddTelefone,
                                      FP.TELEFONE           as Telefone,
                                      FP.FAX                as Fax,
                                      FP.DDD_FAX            as DddFax,
                                      FP.DDD_CELULAR        as DddCelular,
                                      FP.CELULAR            as Celular,
                                      FP.DN                 as Dn
           
                                 from (select FC.CLIENTE,
                                              FC.NOME,
                                              FC.LOGRADOURO_ENTREGA,
                                              FPF.CPF,
                                              null as CGC,
                                              FC.MUNICIPIO_ENTREGA,
                                              FC.BLOQUEIO_CREDITO,
                                              FC.UF_ENTREGA,
                                              FC.DDD_TELEFONE,
                                              FC.TELEFONE,
                                              FC.FAX,
                                              FC.DDD_FAX,
                                              FC.DDD_CELULAR,
                                              FC.CELULAR,
                                              null as DN
                                         from FAT_CLIENTE FC
                                        inner join FAT_PESSOA_FISICA FPF on (FC.CLIENTE =
                                                                            FPF.CLIENTE)
                                        where FC.CLIENTE = FC.CLIENTE
                                              {wherePessoaFisica}
                                              {where}
                   
                                       UNION
                                       select FC.CLIENTE,
                                              FC.NOME,
                                              FC.LOGRADOURO_ENTREGA,
                                              null as CPF,
                                              FPJ.CGC,
                                              FC.MUNICIPIO_ENTREGA,
                                              FC.BLOQUEIO_CREDITO,
                                              FC.UF_ENTREGA,
                                              FC.DDD_TELEFONE,
                                              FC.TELEFONE,
                                              FC.FAX,
                                              FC.DDD_FAX,
                                              FC.DDD_CELULAR,
                                              FC.CELULAR,
                                              FPJ.DN
                                         from FAT_CLIENTE FC
                                        inner join FAT_PESSOA_JURIDICA FPJ on (FC.CLIENTE =
                                                                              FPJ.CLIENTE)
                                        where FC.CLIENTE = FC.CLIENTE
                                              {wherePessoaJuridica}
                                              {where}
                                       UNION
                                       select FC.CLIENTE,
                                              FC.NOME,
                                              FC.LOGRADOURO_ENTREGA,
                                              null as CPF,
                                              null as CGC,
                                              FC.MUNICIPIO_ENTREGA,
                                              FC.BLOQUEIO_CREDITO,
                                              FC.UF_ENTREGA,
                                              FC.DDD_TELEFONE,
                                              FC.TELEFONE,
                                              FC.FAX,
                                              FC.DDD_FAX,
                                              FC.DDD_CELULAR,
                                              FC.CELULAR,
                                              null as DN
                                         from FAT_CLIENTE FC
                                        where 
					                      NOT EXISTS (SELECT CLIENTE
                                                 FROM FAT_PESSOA_FISICA FPF
                                                where FC.CLIENTE = FPF.Cliente)
                                          AND NOT EXISTS
                                        (SELECT CLIENTE
                                                 FROM FAT_PESSOA_JURIDICA FPJ
                                                where FC.CLIENTE = FPJ.Cliente)
                                          {where}
                                          {groupby}) FP
                                order by 2";

            // Rows map onto ConsultaClientesModel through the column aliases; the request travels
            // with the SQL for its :CpfCGC and :Telefone placeholders.
            var ret = DbContext.ObterLista<ConsultaClientesModel>(sql, model);

            return ret;
        }

        #region GetClienteModel Any/Cpf/Cnpj

        /// <summary>
        /// Busca clientes por critério (Cliente/NumeroDn/Nome/Telefone/Placa)
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public List<BuscaClientePlacaResponse> BuscaClientePlaca(BuscaClientePlaca model)
        {
            // where collects the optional AND conditions, and filtro is the leading condition of
            // the WHERE. FC.CLIENTE = FC.CLIENTE holds for any non-null client code, giving the
            // fragments something to follow when no plate is given.
            var where = "";
            var filtro = "FC.CLIENTE = FC.CLIENTE";

            // At least one of name, phone, plate, DN number or client code must be filled.
            // Otherwise the request fails with HTTP 412 before any query runs.
            if (String.IsNullOrEmpty(model.Nome)
                && String.IsNullOrEmpty(model.Telefone)
                && String.IsNullOrEmpty(model.Placa)
                && String.IsNullOrEmpty(model.NumeroDN)
                && !model.Cliente.HasValue)
                throw new BeltaroException("Informe pelo menos um campo para a pesquisa", httpCode: 412);

            // A plate search first resolves the plate to client codes with a separate query, then
            // restricts the main query to those codes.
            if (!String.IsNullOrEmpty(model.Placa))
            {
                // Each vehicle record with that PLACA is joined by chassis to its owner records.
                // The left join yields a null CLIENTE for a vehicle with no owner row.
                var sqlfiltro = @"
                   SELECT 
                        OFP.CLIENTE
                   FROM OFI_FICHA_SEGUIMENTO OFS
                   LEFT JOIN OFI_FICHA_PROPRIETARIO OFP
                      ON OFS.CHASSI = OFP.CHASSI
                   WHERE PLACA = :Placa";
                var listaFiltro = DbContext.ObterListaScalar<int?>(sqlfiltro, model);

                // No row for the plate, or only rows with a null client, ends the search with 404
                // before the main query runs.
                if (!listaFiltro.Any(item => item.HasValue))
                    throw new BeltaroException("Nenhum cliente encontrado!", httpCode: 404);

                // Only the non-null codes are joined into a comma list, so results 10, null, 25
                // give "10,25". Duplicates are kept, which an IN list tolerates.
                var clientesFiltro = string.Join(",", listaFiltro.Where(item => item.HasValue));

                // The code list replaces the always-true anchor, so a plate search becomes
                // FC.CLIENTE IN (10,25) followed by any other filled conditions, which narrow that
                // set further.
                filtro = $"FC.CLIENTE IN ({clientesFiltro})";
            }

            // Client code, phone and DN use :placeholders bound from the request. The name is
            // inlined as an escaped uppercase prefix, the same way as in PostBuscaCliente.
            if (model.Cliente.HasValue)
                where += " AND FC.Cliente = :Cliente";

            if (!string.IsNullOrEmpty(model.Nome))
                where += " AND FC.NOME LIKE '" + EscapaSql(model.Nome.ToUpper()) + "%'";

            if (!String.IsNullOrEmpty(model.Telefone))
                where += @" AND (FC.TELEFONE = :Telefone
                                      OR FC.CELULAR = :Telefone)";

            // DN exists only on FAT_PESSOA_JURIDICA, so with this filter the left-joined rows that
            // have no company record drop out.
            if (!String.IsNullOrEmpty(model.NumeroDN))
                where += " AND FPJ.DN = :NumeroDN";

            // Both person tables are left-joined, so a customer appears whether it has an
            // individual record, a company record or neither; the columns of the missing side are
            // null. ORDER BY 2 sorts by Nome.
            var sql = $@"
                   SELECT 
                       FC.CLIENTE Cliente,
                       FC.NOME Nome,
                       FC.DDD_TELEFONE DDDTelefone,
                       FC.TELEFONE Telefone,
                       FC.Celular Celular,
                       FPF.CPF Cpf,
                       FPJ.CGC Cgc,
                       FC.DDD_CELULAR DDDCelular,
                       FC.CELULAR Celular,
                       FPJ.DN Dn,
                       FC.MUNICIPIO_ENTREGA MunicipioEntrega,
                       FC.UF_ENTREGA UfEntrega
                   FROM FAT_CLIENTE FC
                   LEFT JOIN FAT_PESSOA_FISICA FPF
                        ON FC.CLIENTE = FPF.CLIENTE
                   LEFT JOIN FAT_PESSOA_JURIDICA FPJ
                        ON FC.CLIENTE = FPJ.CLIENTE
                   WHERE {filtro}{where} ORDER BY 2";

            var ret = DbContext.ObterLista<BuscaClientePlacaResponse>(sql, model);

            return ret;
        }

        /// <summary>
        /// Metodo que busca os clientes similares com Contato
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public ClientesFichasSimilaresResult BuscaClientesFichasSimilares(BuscaCliente model)
        {
            // The result pairs the matched customers with the sum of their contact counts.
            var ret = new ClientesFichasSimilaresResult();
            // The shared filter builder may rewrite model.CpfCGC (zeros trimmed or % appended).
            // The changed value is what binds to :CpfCGC in the query below.
            var where = MontaFiltroBuscaCliente(model);

            #region Sql
            // CgcCpf shows the company CGC when FISJUR is 'J' and the CPF otherwise. Phone, fax
            // and mobile are formatted as DDD-number, with the DDD cast to three characters only
            // when it exceeds 99: DDD 11 with number 33334444 gives "11-33334444".
            // QtdFichasSimilares counts the customer's contacts that are the principal contact of
            // a CAC_FICHA in the same EMPRESA and REVENDA. FC.CLIENTE > 0 keeps zero and negative
            // codes out.
            var sql = $"select DISTINCT CASE\n\t\t                                    WHEN FC.FISJUR = 'J' THEN CAST(FPJ.CGC AS VARCHAR(14))\n\t\t                                    ELSE CAST(FPF.CPF AS VARCHAR(11))\n\t                                    END CgcCpf," +
                $@"
                                        FC.CLIENTE as Cliente, 
                                        FC.NOME as Nome, 
                                        FC.LOGRADOURO_ENTREGA as LogradouroEntrega,
                                        FC.MUNICIPIO_ENTREGA as MunicipioEntrega,
                                        FC.UF_ENTREGA as UfEntrega,
                                        case when FC.DDD_TELEFONE > 99
                                                then CAST(FC.DDD_TELEFONE AS VARCHAR(3)) || CAST('-' AS CHAR(1)) || CAST(FC.TELEFONE AS VARCHAR(10))
                                                else CAST(FC.DDD_TELEFONE AS VARCHAR(2)) || CAST('-' AS CHAR(1)) || CAST(FC.TELEFONE AS VARCHAR(10))
                                        end Telefone,
                                        case when FC.DDD_FAX > 99
                                                then CAST(FC.DDD_FAX AS VARCHAR(3)) || CAST('-' AS CHAR(1)) || CAST(FC.FAX AS VARCHAR(10))
                                                else CAST(FC.DDD_FAX AS VARCHAR(2)) || CAST('-' AS CHAR(1)) || CAST(FC.FAX AS VARCHAR(10))
                                        end Fax,
                                        case when FC.DDD_CELULAR > 99
                                                then CAST(FC.DDD_CELULAR AS VARCHAR(3)) || CAST('-' AS CHAR(1)) || CAST(FC.CELULAR AS VARCHAR(10))
                                                else CAST(FC.DDD_CELULAR AS VARCHAR(2)) || CAST('-' AS CHAR(1)) || CAST(FC.CELULAR AS VARCHAR(10))
                                        end Celular,
                                        (select count(0)
                                           from CAC_CONTATO C
                                          inner join CAC_FICHA F on (F.EMPRESA = C.EMPRESA and F.REVENDA = C.REVENDA and F.CONTATO_PRINCIPAL = C.CONTATO)
                                          where C.CLIENTE = FC.CLIENTE
                                        ) as QtdFichasSimilares
                                  from FAT_CLIENTE FC
                                  left join FAT_PESSOA_FISICA FPF on FC.CLIENTE = FPF.CLIENTE
                                  left join FAT_PESSOA_JURIDICA FPJ on FC.CLIENTE = FPJ.CLIENTE
                                 where FC.CLIENTE > 0
                                 and ((FC.INATIVO_CONSULTAS = 'N') or (FC.INATIVO_CONSULTAS is null)) 
                                 {where}
                                 order by 2";
            #endregion

            // When the filter is LIKE NULL, the list comes back with no rows and the total stays
            // 0.
            ret.Clientes = DbContext.ObterLista<DadosClientesFichasSimilaresModel>(sql, model);
            ret.TotalFichasSimilares = 0;

            // The null check guards the Sum call; on an empty list Sum yields 0.
            if (ret.Clientes != null)
            {
                // The total adds every returned row's count: three customers with 2, 0 and 5
                // matching contacts give 7.
                ret.TotalFichasSimilares = ret.Clientes.Sum(x => x.QtdFichasSimilares);
            }

            return ret;
        }

        /// <summary>
        /// Metodo que busca os clientes similares com Contato
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public List<FichasSimilaresResult> BuscaFichasSimilares(BuscaCliente model)
        {
            // Same filter as BuscaClientesFichasSimilares, with the same changes made to
            // model.CpfCGC.
            var where = MontaFiltroBuscaCliente(model);

            #region Sql
            // Each row is one customer joined to one contact-with-ficha row from the CC subquery.
            // Because that join is inner, customers with no contact that is the principal contact
            // of a ficha are left out. A customer with several such contacts, or a contact with
            // several proposals, yields several rows. Interesse maps NOVO_USADO 'N' and 'U' to
            // NOVO and USADO, and anything else, null included, to VENDA DIRETA. Potencial maps
            // the listed TEMPERATURA letters and leaves any other value null, since that CASE has
            // no ELSE.
            var sql = $"select DISTINCT CASE\n\t\t                                    WHEN FC.FISJUR = 'J' THEN CAST(FPJ.CGC AS VARCHAR(14))\n\t\t                                    ELSE CAST(FPF.CPF AS VARCHAR(11))\n\t                                    END CgcCpf," +
                $@"
                                        FC.CLIENTE as Cliente, 
                                        FC.NOME as Nome, 
                                        FC.LOGRADOURO_ENTREGA as LogradouroEntrega,
                                        FC.MUNICIPIO_ENTREGA as MunicipioEntrega,
                                        FC.UF_ENTREGA as UfEntrega,
                                        case when FC.DDD_TELEFONE > 99
                                                then CAST(FC.DDD_TELEFONE AS VARCHAR(3)) || CAST('-' AS CHAR(1)) || CAST(FC.TELEFONE AS VARCHAR(10))
                                                else CAST(FC.DDD_TELEFONE AS VARCHAR(2)) || CAST('-' AS CHAR(1)) || CAST(FC.TELEFONE AS VARCHAR(10))
                                        end Telefone,
                                        case when FC.DDD_FAX > 99
                                                then CAST(FC.DDD_FAX AS VARCHAR(3)) || CAST('-' AS CHAR(1)) || CAST(FC.FAX AS VARCHAR(10))
                                                else CAST(FC.DDD_FAX AS VARCHAR(2)) || CAST('-' AS CHAR(1)) || CAST(FC.FAX AS VARCHAR(10))
                                        end Fax,
                                        case when FC.DDD_CELULAR > 99
                                                then CAST(FC.DDD_CELULAR AS VARCHAR(3)) || CAST('-' AS CHAR(1)) || CAST(FC.CELULAR AS VARCHAR(10))
                                                else CAST(FC.DDD_CELULAR AS VARCHAR(2)) || CAST('-' AS CHAR(1)) || CAST(FC.CELULAR AS VARCHAR(10))
                                        end Celular,
                                        FC.E_MAIL_CASA as Email,
                                        CC.UsuarioVendedor,
                                        CC.NomeVendedor,
                                        CC.EMPRESA,
                                        CC.REVENDA,
                                        CC.NOME_FANTASIA as Filial,
                                        CC.FICHA as Ficha,
                                        CASE CC.NOVO_USADO
                                           WHEN 'N' THEN 'NOVO'
                                           WHEN 'U' THEN 'USADO'
                                           ELSE 'VENDA DIRETA'
                                        END Interesse,
                                        CC.FAMILIA,
                                        CC.DES_FAMILIA as DesFamilia,
                                        CC.MODELO,
                                        CC.DES_MODELO as DesModelo,
                                        case CC.TEMPERATURA
		                                   when 'A' then 'HOT'
		                                   when 'B' then 'PROSPECT'
		                                   when 'S' then 'INICIADO ATENDIMENTO'
		                                   when 'D' then 'BUSCA E RESGATE'
		                                   when 'E' then 'ENTREGUE'
		                                   when 'F' then 'FATURADO'
		                                   when 'I' then 'INATIVA'
		                                   when 'K' then 'VENDA PERDIDA'
		                                   when 'P' then 'NEGÓCIO FECHADO'
		                                   when 'U' then 'FIRM ORDER'
		                                   when 'X' then 'VENDA PERDIDA'
		                                end Potencial,
                                        CC.DTA_ABERTURA as DtaAbertura,
                                        CC.CLIENTE_PROPRIETARIO as ClienteProprietario,
                                        CC.NomeProprietario,
                                        CC.CLIENTE_RESPONSAVEL as ClienteResponsavel,
                                        CC.NomeResponsavel
                                  from FAT_CLIENTE FC
                                  left outer join FAT_PESSOA_FISICA FPF on FC.CLIENTE = FPF.CLIENTE
                                 left outer join FAT_PESSOA_JURIDICA FPJ on FC.CLIENTE = FPJ.CLIENTE
                                 inner JOIN (select CC.CLIENTE,
                                                    CC.EMPRESA,
                                                    CC.REVENDA,
                                                    GR.NOME_FANTASIA,
                                                    FV.USUARIO as UsuarioVendedor,
                                                    FV.NOME as NomeVendedor,
                                                    CF.FICHA,
                                                    CF.TEMPERATURA,
                                                    CF.DTA_ABERTURA,
                                                    VP.CLIENTE_PROPRIETARIO,
                                                    FCPRO.NOME as NomeProprietario,
                                                    VP.CLIENTE_RESPONSAVEL,
                                                    FCRES.NOME as NomeResponsavel,
                                                    VM.MODELO,
                                                    VM.DES_MODELO,
                                                    CC.NOVO_USADO,
                                                    VF.FAMILIA,
                                                    VF.DES_FAMILIA
                                              from CAC_CONTATO CC
                                             inner join CAC_FICHA CF on (CF.EMPRESA = CC.EMPRESA and CF.REVENDA = CC.REVENDA and CF.CONTATO_PRINCIPAL = CC.CONTATO)
                                             inner join FAT_VENDEDOR FV on (FV.EMPRESA = CC.EMPRESA and FV.REVENDA = CC.REVENDA and FV.USUARIO = CC.USUARIO_ENCAMINHADO)
                                             inner join GER_REVENDA GR on (GR.EMPRESA = CC.EMPRESA and GR.REVENDA = CC.REVENDA)
                                              left join VEI_PROPOSTA VP on (VP.EMPRESA = CC.EMPRESA and VP.REVENDA = CC.REVENDA and VP.CONTATO = CF.CONTATO_PRINCIPAL)
                                              left join VEI_VEICULO VV on (VV.EMPRESA = VP.EMPRESA and VV.VEICULO = VP.VEICULO)
                                              left join VEI_PEDIDO VPE on (VPE.EMPRESA = VP.EMPRESA AND VPE.PEDIDO = VP.PEDIDO)
                                              left join CAC_INTERESSE CI on (CI.EMPRESA = CC.EMPRESA and CI.REVENDA = CC.REVENDA and CI.CONTATO = CC.CONTATO)
                                              left join VEI_MODELO VM on (VM.EMPRESA = CC.EMPRESA and VM.MODELO = COALESCE(VV.MODELO,coalesce(VPE.MODELO,CI.MODELO)))
                                              left join VEI_FAMILIA VF on (VF.EMPRESA = VM.EMPRESA and VF.FAMILIA = coalesce(VM.FAMILIA,CI.FAMILIA))
                                              left join FAT_CLIENTE FCPRO on (FCPRO.CLIENTE = VP.CLIENTE_PROPRIETARIO)
                                              left join FAT_CLIENTE FCRES on (FCRES.CLIENTE = VP.CLIENTE_RESPONSAVEL)
                                            ) CC on (CC.CLIENTE = FC.CLIENTE)
                                 where FC.CLIENTE > 0
                                 {where}
                                 and ((FC.INATIVO_CONSULTAS = 'N') or (FC.INATIVO_CONSULTAS is null)) 
                                 order by Nome, Cliente, Ficha desc";
            #endregion

            // ORDER BY Nome, Cliente, Ficha desc keeps each customer's rows together, with the
            // highest ficha number first. The modelo is looked up from the proposal's vehicle,
            // then the proposal's order, then the contact's interest. The family comes from that
            // modelo, falling back to the interest.
            var ret = DbContext.ObterLista<FichasSimilaresResult>(sql, model);

            return ret;
        }
        #endregion

        /// <summary>
        /// Monta o filtro do Cliente
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        private string MontaFiltroBuscaCliente(BuscaCliente model)
        {
            // Returns " and ..." fragments for the caller to append after an existing WHERE. The
            // :Telefone, :Ddd and :CpfCGC placeholders refer to the model the caller passes along
            // with the SQL.
            var filtro = "";
            if (!string.IsNullOrEmpty(model.Nome))
                filtro += " and FC.NOME like '" + EscapaSql(model.Nome.ToUpper()) + "%' ";

            // The number matches either the landline or the mobile column.
            if (model.Telefone.HasValue)
                filtro += " and (FC.TELEFONE = :Telefone or FC.CELULAR = :Telefone) ";

            // The DDD is tested separately from the number, against DDD_TELEFONE or DDD_CELULAR,
            // so the two conditions are independent. A customer whose landline DDD matches and
            // whose mobile number matches passes both.
            if (model.Ddd.HasValue)
                filtro += " and ((FC.DDD_TELEFONE = :Ddd) or (FC.DDD_CELULAR = :Ddd)) ";

            if (!string.IsNullOrEmpty(model.CpfCGC))
            {
                // An 11-character value is taken as a full document and compared for equality; any
                // other length becomes a prefix search.
                if (model.CpfCGC.Length == 11)
                {
                    // Leading zeros are trimmed and the trimmed text is written back to the model,
                    // which is what binds to :CpfCGC: "01234567890" binds as "1234567890". The
                    // CASE compares the CPF for FISJUR 'F' and the CGC for anything else, so an
                    // 11-digit value can also match a company.
                    model.CpfCGC = model.CpfCGC.TrimStart('0');
                    filtro += $@" and CASE
                                        WHEN FC.FISJUR = 'F' THEN CAST(FPF.CPF AS VARCHAR(11))
                                        ELSE CAST(FPJ.CGC AS VARCHAR(14))
                                     END = :CpfCGC ";
                }
                else
                {
                    // Appending % turns the bound value into a prefix pattern: "123" binds as
                    // "123%" and matches any CPF or CGC whose cast text starts with 123. The model
                    // keeps the %, so building the filter twice from the same instance binds
                    // "123%%".
                    model.CpfCGC = model.CpfCGC + "%";
                    filtro += @" and CASE
                                        WHEN FC.FISJUR = 'F' THEN CAST(FPF.CPF AS VARCHAR(11))
                                        ELSE CAST(FPJ.CGC AS VARCHAR(14))
                                     END LIKE :CpfCGC ";
                }
            }
            // This check runs after the rewrite above. An 11-character run of zeros trims to an
            // empty CpfCGC, so with no name, phone or DDD the filter collapses to LIKE NULL and
            // the search returns nothing. The replacement discards every fragment built so far.
            if (string.IsNullOrEmpty(model.Nome) && model.Telefone == null && string.IsNullOrEmpty(model.CpfCGC) && model.Ddd == null)
                filtro = " and FC.NOME like NULL ";

            return filtro;
        }

        /// <summary>
        /// Retorna sql de cliente
        /// </summary>
        /// <param name="tabela"></param>
        /// <param name="nomeColuna"></param>
        /// <param name="distinct"></param>
        /// <returns></returns>
        public string RetornaSql(string tabela, bool nomeColuna = true, bool distinct = false)
        {
            // Returns only the SELECT keyword and the column list, with no FROM and no trailing
            // comma. Callers append ", ..." extra columns and their own FROM. tabela is the alias
            // every column is qualified with.
            string consultaDistinct = distinct ? "distinct" : "";
            // With nomeColuna true, the first columns and several later ones get PascalCase
            // aliases; with false they keep their database names. CLIENTE and NOME come first in
            // both forms, which the ORDER BY 2 used by callers relies on to sort by name.
            if (nomeColuna)
            {
                return $@"select {consultaDistinct} 
                                {tabela}.CLIENTE as Cliente, 
                                {tabela}.NOME as Nome, 
                                {tabela}.DDD_TELEFONE as DDDTelefone, 
                                {tabela}.TELEFONE as Telefone, 
                                {tabela}.DDD_CELULAR as DDDCelular, 
                                {tabela}.CELULAR as Celular,  

                                {tabela}.PAIS_CELULAR as CodigoPaisCelular, 
                                {tabela}.RAMAL as Ramal,
                                {tabela}.CAIXA_POSTAL as CaixaPostal,
                                {tabela}.FAX as Fax,
                                {tabela}.DDD_FAX as DDDFax,
                                {tabela}.FANTASIA as Fantasia,
                                {tabela}.CATEGORIA as Categoria,
                                {tabela}.SEGMENTO as Segmento,
                                {tabela}.ORIGEM as OrigemCadastro, 
                                {tabela}.REGIAO as Regiao,
                                {tabela}.CODIGO_PAIS as CodigoPais, 
                                {tabela}.NOME_PAIS as NomePais,
                                {tabela}.EMPRESA_ORIGEM, 
                                {tabela}.REVENDA_ORIGEM, 
                                {tabela}.E_MAIL_CASA as EmailCasa,  
                                {tabela}.E_MAIL_TRABALHO as EmailTrabalho, 
                                {tabela}.LINKEDIN, 
                                {tabela}.PINTEREST, 
                                {tabela}.TWITTER, 
                                {tabela}.FACEBOOK, 
                                {tabela}.INSTAGRAM, 
                                {tabela}.EMAIL_AUTOMATICO as EmailAutomatico, 
                                {tabela}.RECEBE_EMAIL as RecebeEmail,  
                                {tabela}.RECEBE_MALADIRETA as RecebeMalaDireta,  
                                {tabela}.ACEITA_CONTATADO as AceitaSerContatado,  
                                {tabela}.ACEITA_SMS as AceitaSMS,  
                                {tabela}.ACEITA_WHATSAPP AS AceitaWhatsapp,  
                                {tabela}.ACEITA_CONTATO_FLYCHAT as AceitaContatoFlychat,
                                {tabela}.EMITE_CUPOM as EmiteCumpom,  
                                {tabela}.EMITE_NOTAS_FISCAIS as EmiteNotasFiscais,  
                                {tabela}.CEP_ENTREGA as CepEntrega, 
                                {tabela}.FISJUR as TipoCliente_JurFisOutros, 
                                {tabela}.CLIFOR as Clifor, 
                                {tabela}.PONTO_REFERENCIA_ENTREGA as PontoReferenciaEntrega, 
                                {tabela}.TIPOVIA_ENTREGA, 
                                {tabela}.COMPLEMENTO_ENTREGA as ComplementoEntrega,       
                                {tabela}.CEP_COBRANCA as CepCobranca, 
                                {tabela}.TIPOVIA_COBRANCA, 
                                {tabela}.LOGRADOURO_COBRANCA as LogradouroCobranca, 
                                {tabela}.COMPLEMENTO_COBRANCA as ComplementoCobranca, 
                                {tabela}.BAIRRO_COBRANCA as BairroCobranca, 
                                {tabela}.MUNICIPIO_COBRANCA as MunicipioCobranca, 
                                {tabela}.UF_COBRANCA as UfCobranca, 
                                {tabela}.ENDERECO_COBRANCA as EndCobrancaUtilizado,
                                {tabela}.TIPO_COBRANCA as TipoCobranca, 
                                {tabela}.PONTO_REFERENCIA_COBRANCA as PontoReferenciaCobranca,
                                {tabela}.FORMA_CONTATO_PREFERIDA as FormaContatoPreferida,
                                {tabela}.DISPONIBILIDADE_CREDITO as DisponibilidadeCredito,
                                {tabela}.CONCEITO as Conceito,
                                {tabela}.OBSERVACAO as Observacao,
                                {tabela}.DTA_CADASTRO as DataCadastro,
                                {tabela}.INDICADOR_IE as IndicadorInscEstadual,
                                {tabela}.LOGRADOURO_ENTREGA as LogradouroEntrega, 
                                {tabela}.MUNICIPIO_ENTREGA as MunicipioEntrega,
                                {tabela}.BLOQUEIO_CREDITO as BloqueioCredito, 
                                {tabela}.SITUACAO_CREDITO AS SituacaoCredito,  
                                {tabela}.SITUACAO_IRREGULAR AS SituacaoIrregular, 
                                {tabela}.TIPOCLI AS TipoCliente,  
                                {tabela}.CLIENTE_VIP AS ClienteVip,  
                                {tabela}.GRUPO_CLIENTE AS GrupoCliente,  
                                {tabela}.TIPO_DEPENDENTE AS TipoDependente,
                                {tabela}.UF_ENTREGA AS UfEntrega,
                                {tabela}.BAIRRO_ENTREGA AS BairroEntrega,
                                {tabela}.PESSOA_POLITICAMENTE_EXPOSTA AS PessoaPoliticamenteExposta ";
            }

            // Same columns in the same order as the aliased form, so UNION branches built from
            // either form line up column by column; only the names differ.
            return $@"select {consultaDistinct} 
                                {tabela}.CLIENTE, 
                                {tabela}.NOME, 
                                {tabela}.DDD_TELEFONE, 
                                {tabela}.TELEFONE, 
                                {tabela}.DDD_CELULAR, 
                                {tabela}.CELULAR, 
                                {tabela}.PAIS_CELULAR as CodigoPaisCelular, 
                                {tabela}.RAMAL as Ramal,
                                {tabela}.CAIXA_POSTAL as CaixaPostal,
                                {tabela}.FAX as Fax,
                                {tabela}.DDD_FAX as DDDFax,
                                {tabela}.FANTASIA as Fantasia,
                                {tabela}.CATEGORIA as Categoria,
                                {tabela}.SEGMENTO as Segmento,
                                {tabela}.ORIGEM as OrigemCadastro, 
                                {tabela}.REGIAO as Regiao,
                                {tabela}.CODIGO_PAIS as CodigoPais,  
                                {tabela}.NOME_PAIS as NomePais,
                                {tabela}.EMPRESA_ORIGEM, 
                                {tabela}.REVENDA_ORIGEM, 
                                {tabela}.E_MAIL_CASA as EmailCasa,  
                                {tabela}.E_MAIL_TRABALHO as EmailTrabalho, 
                                {tabela}.LINKEDIN, 
                                {tabela}.PINTEREST, 
                                {tabela}.TWITTER, 
                                {tabela}.FACEBOOK, 
                                {tabela}.INSTAGRAM, 
                                {tabela}.EMAIL_AUTOMATICO as EmailAutomatico, 
                                {tabela}.RECEBE_EMAIL as RecebeEmail,  
                                {tabela}.RECEBE_MALADIRETA as RecebeMalaDireta,  
                                {tabela}.ACEITA_CONTATADO as AceitaSerContatado,  
                                {tabela}.ACEITA_SMS as AceitaSMS,  
                                {tabela}.ACEITA_WHATSAPP AS AceitaWhatsapp,
                                {tabela}.ACEITA_CONTATO_FLYCHAT as AceitaContatoFlychat,
                                {tabela}.EMITE_CUPOM as EmiteCumpom,  
                                {tabela}.EMITE_NOTAS_FISCAIS as EmiteNotasFiscais,  
                                {tabela}.CEP_ENTREGA as CepEntrega, 
                                {tabela}.FISJUR as TipoCliente_JurFisOutros, 
                                {tabela}.CLIFOR as Clifor, 
                                {tabela}.PONTO_REFERENCIA_ENTREGA as PontoReferenciaEntrega, 
                                {tabela}.TIPOVIA_ENTREGA, 
                                {tabela}.COMPLEMENTO_ENTREGA as ComplementoEntrega,       
                                {tabela}.CEP_COBRANCA as CepCobranca, 
                                {tabela}.TIPOVIA_COBRANCA, 
                                {tabela}.LOGRADOURO_COBRANCA as LogradouroCobranca, 
                                {tabela}.COMPLEMENTO_COBRANCA as ComplementoCobranca, 
                                {tabela}.BAIRRO_COBRANCA as BairroCobranca, 
                                {tabela}.MUNICIPIO_COBRANCA as MunicipioCobranca, 
                                {tabela}.UF_COBRANCA as UfCobranca, 
                                {tabela}.ENDERECO_COBRANCA as EndCobrancaUtilizado,
                                {tabela}.TIPO_COBRANCA as TipoCobranca, 
                                {tabela}.PONTO_REFERENCIA_COBRANCA as PontoReferenciaCobranca,
                                {tabela}.FORMA_CONTATO_PREFERIDA as FormaContatoPreferida,
                                {tabela}.DISPONIBILIDADE_CREDITO as DisponibilidadeCredito,
                                {tabela}.CONCEITO as Conceito,
                                {tabela}.OBSERVACAO as Observacao,
                                {tabela}.DTA_CADASTRO as DataCadastro,
                                {tabela}.INDICADOR_IE as IndicadorInscEstadual, 
                                {tabela}.LOGRADOURO_ENTREGA, 
                                {tabela}.MUNICIPIO_ENTREGA, 
                                {tabela}.BLOQUEIO_CREDITO, 
                                {tabela}.SITUACAO_CREDITO, 
                                {tabela}.SITUACAO_IRREGULAR, 
                                {tabela}.TIPOCLI, 
                                {tabela}.CLIENTE_VIP, 
                                {tabela}.GRUPO_CLIENTE, 
                                {tabela}.TIPO_DEPENDENTE,
                                {tabela}.UF_ENTREGA,
                                {tabela}.BAIRRO_ENTREGA,
                                {tabela}.PESSOA_POLITICAMENTE_EXPOSTA ";
        }

        /// <summary>
        /// Ultimo contato Sql
        /// </summary>
        /// <returns></returns>
        public string UltimoContatoSql()
        {
            // The returned text is a parenthesized scalar subquery aliased UltimoContato, placed
            // as the last column of a select list. It refers to the outer alias fc and to :Empresa
            // and :Revenda. The outer query must therefore name FAT_CLIENTE as fc, and its
            // parameter model must carry Empresa and Revenda.
            var sql = "";

            // Only the concatenation differs by database: SQL Server joins text with +, the other
            // branch uses ||. Both build "[contato-providencia] usuario-login", with contact and
            // providence cast to CHAR(10) and the user to CHAR(5).
            if (DbContext.IsSqlServer())
            {
                sql = @"(
                          SELECT 
                            MAX(
                              cast(
                                '[' as varchar(1000)
                              )+ cast(
                                C.CONTATO as char(10)
                              )+ cast(
                                '-' as varchar(1000)
                              )+ cast(
                                COALESCE(P.PROVIDENCIA, 0) as char(10)
                              )+ '] ' + cast(
                                U.USUARIO as char(5)
                              )+ cast(
                                '-' as varchar(1000)
                              )+ cast(
                                U.LOGIN as varchar(1000)
                              )
                            ) ";
            } else
            {
                sql = @"(
                              SELECT 
                                MAX(
                                  '[' || cast(
                                    C.CONTATO as char(10)
                                  )|| '-' || cast(
                                    COALESCE(P.PROVIDENCIA, 0) as char(10)
                                  )|| '] ' || cast(
                                    U.USUARIO as char(5)
                                  )|| '-' || U.LOGIN
                                ) ";
            }

            // The inner select picks the customer's highest contact number in the company and
            // dealership that meets four conditions. It must be SITUACAO 'A' and not flagged
            // POSVENDA, and its original forwarded user must be a seller in a department with
            // identificacao 'V'. The outer part reads that contact only when its ORIGEM is 'V';
            // otherwise the column is null. Several providences give several strings and MAX keeps
            // one; with no providence, COALESCE shows the number as 0. The user join relies on AND
            // binding tighter than OR.
            sql += @" FROM 
                            CAC_CONTATO C 
                            LEFT OUTER JOIN CAC_PROVIDENCIA P ON(
                              P.EMPRESA = C.EMPRESA 
                              AND P.REVENDA = C.REVENDA 
                              AND P.CONTATO = C.CONTATO
                            ) 
                            LEFT OUTER JOIN GER_USUARIO U ON(
                              P.USUARIO_ENCAMINHADO IS NULL 
                              AND U.USUARIO = C.USUARIO_ENCAMINHADO_ORIGINAL 
                              OR P.USUARIO_ENCAMINHADO IS NOT NULL 
                              AND U.USUARIO = C.USUARIO_ENCAMINHADO
                            ) 
                          WHERE 
                            C.EMPRESA = :Empresa 
                            AND C.REVENDA = :Revenda 
                            AND C.ORIGEM = 'V' 
                            AND C.CONTATO = (
                              select 
                                MAX(cac.contato) 
                              from 
                                cac_contato cac, 
                                fat_vendedor ven, 
                                ger_departamento dep 
                              where 
                                cac.empresa = :Empresa 
                                and cac.revenda = :Revenda 
                                and cac.cliente = fc.cliente 
                                and cac.situacao = 'A' 
                                and coalesce(cac.POSVENDA, 'N') = 'N' 
                                and ven.empresa = cac.empresa 
                                and ven.revenda = cac.revenda 
                                and ven.usuario = cac.usuario_encaminhado_original 
                                and dep.empresa = ven.empresa 
                                and dep.revenda = ven.revenda 
                                and dep.departamento = ven.departamento 
                                and dep.identificacao = 'V'
                            )
                        ) UltimoContato ";
            
            return sql;
        }

        /// <summary>
        ///  Busca cliente
        /// </summary>
        /// <returns></returns>
        public List<BuscaClienteAtendimentoBalcaoModel> BuscaClienteAtendimentoBalcao(DadosPesquisaClienteAtendimentoBalcaoModel item)
        {
            // There are two paths. A QualquerTelefone search builds a three-branch UNION so the
            // number can also match the individual's commercial phone and the company's
            // TELEFONE_LOCADOR. Any other search is a single query.
            if (item.QualquerTelefone != null)
            {
                // For workshop origins, a plate or chassis short-circuits the search into the
                // vehicle-based query, ignoring the phone. The check itself can throw 412 for
                // origins 30 and 31 when the user lacks the matching function, even if no plate or
                // chassis is given.
                if (VerificaOrigemOficinaParaReceptivoePresencial(item.Usuario, item.CodigoOrigem))
                {
                    if (!string.IsNullOrEmpty(item.Chassi) || !string.IsNullOrEmpty(item.Placa))
                        return SqlBuscaClienteOficinaPorPlacaOuChassi(item);
                }

                // First branch: every customer, with both person tables left-joined, filtered on
                // the FC phone columns. The extra columns after RetornaSql must keep the same
                // order and count in all three branches, because UNION matches columns by position
                // and takes its names from this first branch.
                string sql = RetornaSql("FC") + ", FPJ.INSCRICAO_ESTADUAL as InscricaoEstadual, FPJ.INSCRICAO_MUNICIPAL as InscricaoMunicipal, FPF.DTA_NASCIMENTO as DataNascimento,FPF.SEXO as Sexo, FPF.ESTADO_CIVIL as EstadoCivil, FPF.RAMO_ATIVIDADE as RamoAtividade, FPF.IDENTIDADE, FPF.ORGAO_EXPEDIDOR_ID as OrgaoExpedidor, FPF.CARTEIRA_HABILITACAO as CNH,FPF.CPF as Cpf, FPJ.CGC as Cgc,"+UltimoContatoSql();
                sql += @" from FAT_CLIENTE FC
                               LEFT OUTER JOIN FAT_PESSOA_FISICA FPF 
                                 on (FC.CLIENTE = FPF.CLIENTE) 
			                   LEFT OUTER JOIN FAT_PESSOA_JURIDICA FPJ
                                on (FC.CLIENTE = FPJ.CLIENTE) ";

                // Each branch gets its own WHERE from the same item with a different tag, so the
                // phone is tested on FC, FPF or FPJ columns. The builder runs three times. With a
                // Contato, it queries CAC_CONTATO on each call. After the first call it finds
                // item.Cliente already set and adds the client condition again, which does not
                // change the match.
                sql += SqlWhereBuscaCliente(item, "FC");
                sql += " union ";

                // Second branch: individuals only, with the company columns null, matched on
                // FPF.TELEFONE_COMERCIAL.
                sql += RetornaSql("FC") + ", null as InscricaoEstadual, null as InscricaoMunicipal, FPF.DTA_NASCIMENTO as DataNascimento,FPF.SEXO as Sexo, FPF.ESTADO_CIVIL as EstadoCivil, FPF.RAMO_ATIVIDADE as RamoAtividade, FPF.IDENTIDADE, FPF.ORGAO_EXPEDIDOR_ID as OrgaoExpedidor, FPF.CARTEIRA_HABILITACAO as CNH,FPF.CPF as Cpf, null as Cgc," + UltimoContatoSql();
                sql += @" from FAT_CLIENTE FC 
                               INNER JOIN FAT_PESSOA_FISICA FPF 
                                 on (FC.CLIENTE = FPF.CLIENTE) ";

                sql += SqlWhereBuscaCliente(item, "FPF");
                sql += " union ";

                // Third branch: companies only, with the individual columns null, matched on
                // FPJ.TELEFONE_LOCADOR. Its WHERE, built with the FPJ tag, ends in ORDER BY 2,
                // which sorts the whole union by name.
                sql += RetornaSql("FC") + ", FPJ.INSCRICAO_ESTADUAL as InscricaoEstadual, FPJ.INSCRICAO_MUNICIPAL as InscricaoMunicipal, null as DataNascimento,null as Sexo, null as EstadoCivil, null as RamoAtividade, null as IDENTIDADE, null as OrgaoExpedidor, null as CNH,null as Cpf, FPJ.CGC as Cgc," + UltimoContatoSql();
                sql += @" from FAT_CLIENTE FC
                               INNER JOIN FAT_PESSOA_JURIDICA FPJ
                                on (FC.CLIENTE = FPJ.CLIENTE) ";

                sql += SqlWhereBuscaCliente(item, "FPJ");
                // UNION drops rows that are identical across branches. An individual with no
                // company record found by FC phone in the first branch is one such case, since the
                // second branch gives the same values.
                var ret = DbContext.ObterLista<BuscaClienteAtendimentoBalcaoModel>(sql, item);
                return ret;
            }

            // Single-query path: the same column list as the first UNION branch, with both person
            // tables left-joined.
            string sqlCliente = RetornaSql("FC") + ", FPJ.INSCRICAO_ESTADUAL as InscricaoEstadual, FPJ.INSCRICAO_MUNICIPAL as InscricaoMunicipal, FPF.DTA_NASCIMENTO as DataNascimento,FPF.SEXO as Sexo, FPF.ESTADO_CIVIL as EstadoCivil, FPF.RAMO_ATIVIDADE as RamoAtividade, FPF.IDENTIDADE, FPF.ORGAO_EXPEDIDOR_ID as OrgaoExpedidor, FPF.CARTEIRA_HABILITACAO as CNH,FPF.CPF as Cpf, FPJ.CGC as Cgc," + UltimoContatoSql();

            // The workshop check runs here too, after the column list is built. It may throw 412,
            // or divert plate and chassis searches to the vehicle query.
            if (VerificaOrigemOficinaParaReceptivoePresencial(item.Usuario, item.CodigoOrigem))
            {
                if (!string.IsNullOrEmpty(item.Chassi) || !string.IsNullOrEmpty(item.Placa))
                    return SqlBuscaClienteOficinaPorPlacaOuChassi(item);
            }

            sqlCliente += @" from FAT_CLIENTE FC LEFT JOIN FAT_PESSOA_FISICA FPF 
                                 on FC.CLIENTE = FPF.CLIENTE
                    LEFT JOIN FAT_PESSOA_JURIDICA FPJ
                                on FC.CLIENTE = FPJ.CLIENTE ";

            // With no tag, the builder appends ORDER BY 2 itself. A CPF/CNPJ search with
            // PessoaFisica unset may also add its own UNION branch for companies.
            sqlCliente += SqlWhereBuscaCliente(item);
            return DbContext.ObterLista<BuscaClienteAtendimentoBalcaoModel>(sqlCliente, item);
        }

        /// <summary>
        /// Monta o filtro da busca de clientes do atendimento balcão
        /// </summary>
        /// <param name="item"></param>
        /// <param name="select"></param>
        /// <returns></returns>
        public string SqlWhereBuscaCliente(DadosPesquisaClienteAtendimentoBalcaoModel item, string select = "")
        {
            // Builds the full WHERE clause with its keyword, not a fragment. The first condition
            // added opens with WHERE and each later one with AND, depending on whether where is
            // still empty. select names the UNION branch being built ("FC", "FPF" or "FPJ") and is
            // empty for a single query.
            var where = "";

            // The name is an escaped uppercase prefix: "sou" gives FC.NOME like 'SOU%'. As the
            // first test, it can write WHERE directly.
            if (!string.IsNullOrEmpty(item.Nome))
                where += " WHERE FC.NOME like '" + EscapaSql(item.Nome.ToUpper()) + "%' ";

            if (item.Cliente != null)
            {
                if (where == "")
                    where += " where ";
                else
                    where += " and ";

                where += " FC.CLIENTE = :Cliente ";
            }

            // A contact number is resolved to its customer by a lookup on CAC_CONTATO by Empresa,
            // Revenda and Contato. The result is written into item.Cliente so :Cliente binds to it
            // when the outer query runs. The text is appended before the assignment, which works
            // because binding happens only at execution. A Cliente given alongside is overwritten:
            // Cliente 5 with a contact belonging to customer 9 makes both client conditions
            // compare to 9.
            if (item.Contato != null)
            {
                if (where == "")
                    where += " where ";
                else
                    where += " and ";

                var codigoCliente = DbContext.ExecuteScalar<int>("SELECT CLIENTE FROM CAC_CONTATO WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND CONTATO = :Contato", item);
                where += " FC.CLIENTE = :Cliente ";

                item.Cliente = codigoCliente;
            }

            // The mobile number is required for this condition; its DDD narrows the match only
            // when supplied.
            if (item.Celular != null)
            {
                if (where == "")
                    where += " where ";
                else
                    where += " and ";

                where += " FC.CELULAR = :Celular ";
                where += item.DDDCelular != null ? " and FC.DDD_CELULAR = :DDDCelular " : " ";
            }

            // Same pattern for the landline and its optional DDD.
            if (item.Telefone != null)
            {
                if (where == "")
                    where += " where ";
                else
                    where += " and ";

                where += " FC.TELEFONE = :Telefone ";
                where += item.DDDTelefone != null ? " and FC.DDD_TELEFONE = :DDDTelefone " : " ";
            }

            // QualquerTelefone tests a different column set per branch tag: FC's landline, mobile
            // and fax, the individual's commercial phone, or the company's TELEFONE_LOCADOR. With
            // QualquerDDD, each number must pair with its own DDD column. In
            // BuscaClienteAtendimentoBalcao an empty tag is used only when QualquerTelefone is
            // null, so nothing is lost there.
            if (item.QualquerTelefone != null)
            {
                if (item.QualquerDDD != null)
                {
                    if (select == "FC")
                    {
                        if (where == "")
                            where += " where ";
                        else
                            where += " and ";

                        where += " ((FC.TELEFONE = :QualquerTelefone AND FC.DDD_TELEFONE = :QualquerDDD) OR (FC.CELULAR = :QualquerTelefone AND FC.DDD_CELULAR = :QualquerDDD) OR (FC.FAX = :QualquerTelefone AND FC.DDD_FAX = :QualquerDDD)) ";
                    }
                    else if (select == "FPF")
                    {
                        if (where == "")
                            where += " where ";
                        else
                            where += " and ";

                        where += " (FPF.TELEFONE_COMERCIAL = :QualquerTelefone AND FPF.DDD_COMERCIAL = :QualquerDDD) ";
                    }
                    else if (select == "FPJ")
                    {
                        if (where == "")
                            where += " where ";
                        else
                            where += " and ";

                        where += " (FPJ.TELEFONE_LOCADOR = :QualquerTelefone AND FPJ.DDD_LOCADOR = :QualquerDDD) ";
                    }
                }
                else
                {
                    if (select == "FC")
                    {
                        if (where == "")
                            where += " where ";
                        else
                            where += " and ";

                        where += " (FC.TELEFONE = :QualquerTelefone OR FC.CELULAR = :QualquerTelefone OR FC.FAX = :QualquerTelefone) ";
                    }
                    else if (select == "FPF")
                    {
                        if (where == "")
                            where += " where ";
                        else
                            where += " and ";

                        where += " FPF.TELEFONE_COMERCIAL = :QualquerTelefone ";
                    }
                    else if (select == "FPJ")
                    {
                        if (where == "")
                            where += " where ";
                        else
                            where += " and ";

                        where += " FPJ.TELEFONE_LOCADOR = :QualquerTelefone ";
                    }
                }
            }

            if (!string.IsNullOrEmpty(item.CgcOuCpf))
            {
                // Three derived values: cgcOuCpf14 left-pads to 14 digits with zeros for an exact
                // CGC match, cnpj drops leading zeros, and lenMaxFisica is a numeric upper bound
                // for the CPF.
                var cgcOuCpf14 = item.CgcOuCpf.PadLeft(14, '0');

                var cnpj = item.CgcOuCpf.TrimStart('0');
                // lenMaxFisica starts at 100000000000 (a long, since the literal exceeds int) and
                // loses one factor of ten per stripped leading zero. For "00123" two zeros are
                // stripped, so the bound is 1000000000. FPF.CPF < 1000000000 then admits only CPFs
                // that, written with 11 digits, begin with two zeros. Fourteen zeros drive the
                // bound down to 0.
                var lenMaxFisica = 100000000000;
                if (cnpj.Length < item.CgcOuCpf.Length)
                {
                    for (int i = 0; i < item.CgcOuCpf.Length - cnpj.Length; i++)
                    {
                        lenMaxFisica = (lenMaxFisica / 10);
                    }
                }
                // PessoaFisica true: individuals only (FISJUR not 'J'). An 11-character value
                // gives an exact CPF match; anything else gives a prefix match on the trimmed
                // digits. The numeric bound is added only when zeros were stripped.
                if (item.PessoaFisica == true)
                {
                    if (where == "")
                        where += " where ";
                    else
                        where += " and ";

                    where += " FC.FISJUR <> 'J' ";
                    if (item.CgcOuCpf.Length == 11)
                        where += " AND FPF.CPF = '" + EscapaSql(cnpj) + "' ";
                    else
                        where += " AND FPF.CPF like '" + EscapaSql(cnpj) + "%' ";
                    if (lenMaxFisica < 100000000000)
                        where += $" AND FPF.CPF < {lenMaxFisica} ";

                    where += " ";
                }
                else if (item.PessoaFisica == false || item.CgcOuCpf.Length > 11)
                {
                    if (where == "")
                        where += " where ";
                    else
                        where += " and ";

                    if (item.CgcOuCpf.Length == 14)
                        where += " FPJ.CGC = '" + EscapaSql(item.CgcOuCpf) + "' and FC.FISJUR <> 'F' ";
                    else
                        where += $" (FPJ.CGC like '{EscapaSql(item.CgcOuCpf)}%' OR FPJ.CGC = '{EscapaSql(cgcOuCpf14)}')  AND FC.FISJUR <> 'F' ";
                }
                else
                {
                    // PessoaFisica unset and at most 11 characters. Individuals are searched by
                    // the numeric bound, which is added in every case here, plus a CPF match when
                    // a non-zero digit remains. A UNION branch is then appended that looks for
                    // companies by the same input as a prefix or as the padded CGC. Its extra
                    // columns follow the order used by the single-query path.
                    if (where == "")
                        where += " where ";
                    else
                        where += " and ";

                    where += $" FPF.CPF < {lenMaxFisica}";
                    // An input of only zeros trims to an empty cnpj, and then the bound alone
                    // applies: "000" gives FPF.CPF < 100000000.
                    if(cnpj.Length > 0)
                    {
                        if (item.CgcOuCpf.Length == 11)
                            where += " AND FPF.CPF = '" + EscapaSql(cnpj) + "' ";
                        else
                            where += " AND FPF.CPF like '" + EscapaSql(cnpj) + "%' ";
                    }

                    where += " UNION " + RetornaSql("FC") + @", 
                                        FPJ.INSCRICAO_ESTADUAL as InscricaoEstadual,
		                                FPJ.INSCRICAO_MUNICIPAL as InscricaoMunicipal,
		                                NULL as DataNascimento,
		                                NULL as Sexo,
		                                NULL as EstadoCivil,
		                                NULL as RamoAtividade,
		                                NULL as IDENTIDADE,
		                                NULL as OrgaoExpedidor,
		                                NULL as CNH,
                                        NULL as CPF, 
                                        FPJ.CGC, "+ UltimoContatoSql() + @"
                                        from FAT_CLIENTE FC 
                                        INNER JOIN FAT_PESSOA_JURIDICA FPJ on (FC.CLIENTE = FPJ.CLIENTE) " +
                                        $" where FPJ.CGC = '{EscapaSql(cgcOuCpf14)}' OR FPJ.CGC LIKE '{EscapaSql(item.CgcOuCpf)}%'";
                }

            }

            // The e-mail is a prefix match, tried as typed and uppercased, on both the work and
            // home columns. If the CPF/CNPJ search above has already appended its company UNION
            // branch, this AND condition follows that branch's WHERE, as does the ORDER BY below.
            if (!string.IsNullOrEmpty(item.Email))
            {
                if (where == "")
                    where += " where ";
                else
                    where += " and ";

                where += $" (FC.E_MAIL_TRABALHO like '{EscapaSql(item.Email)}%' OR FC.E_MAIL_CASA like '{EscapaSql(item.Email)}%' or FC.E_MAIL_TRABALHO like '{EscapaSql(item.Email.ToUpper())}%' OR FC.E_MAIL_CASA like '{EscapaSql(item.Email.ToUpper())}%' ) ";
            }

            
            // Validation runs after the clause is built. Any one of the listed fields is enough;
            // DDDs, PessoaFisica, Placa or Chassi alone fail with 412.
            if (string.IsNullOrEmpty(item.Nome) && item.Cliente == null && item.Contato == null && item.Celular == null && item.Telefone == null && item.QualquerTelefone == null && string.IsNullOrEmpty(item.CgcOuCpf) && string.IsNullOrEmpty(item.Email))
            {
                throw new BeltaroException($"Campo requerido não informado. {"Informe um dos campos: Nome, Telefone, CPF/CNPJ, e-mail, Código do Cliente ou número do Contato."}", new StackTrace(true), 412);
            }

            // ORDER BY is added only to a single query or to the last UNION branch (FPJ), where it
            // sorts the whole union. An ORDER BY inside the FC or FPF branches would break the
            // UNION.
            if (select == "" || select == "FPJ")
                where += " ORDER BY 2 ";

            return where;
        }

        /// <summary>
        /// Metodo responsável por retornar os clientes de pessoa Jurídica cadastrados
        /// </summary>
        public List<ConsultaClienteJuridicoResponse> ObterListaClienteJuridico(ConsultaClienteJuridicoRequest filtro, IDbTransaction transaction = null)
        {
            // A null ExibirRevendaOrigem counts as false. When true, the query adds the origin
            // dealership columns and the GER_REVENDA join they read from; both are switched by
            // this one flag so they stay in step.
            bool exibirRevendaOrigem = filtro.ExibirRevendaOrigem ?? false;

            string revendaOrigemInner = @"LEFT JOIN GER_REVENDA GR ON
                                    (FC.EMPRESA_ORIGEM = GR.EMPRESA AND
                                    FC.REVENDA_ORIGEM = GR.REVENDA)";

            // The name becomes a contains pattern and is written back to the request that binds
            // :Nome: "ana" becomes "%ANA%".
            filtro.Nome = !string.IsNullOrEmpty(filtro.Nome) ? "%" + filtro.Nome.ToUpper() + "%" : filtro.Nome;

            // Only FISJUR 'J' customers are listed. The company table is left-joined, so a 'J'
            // customer without a company record still appears with a null Cnpj. Client code and
            // Cnpj are exact matches. There is no ORDER BY, so row order is whatever the database
            // returns.
            string sql = $@"
                    SELECT
                        FC.CLIENTE Cliente,
                        FC.NOME Nome,
                        {(exibirRevendaOrigem ? "FC.REVENDA_ORIGEM RevendaOrigem," : "")}
                        {(exibirRevendaOrigem ? "GR.RAZAO_SOCIAL NomeRevendaOrigem," : "")}
                        FPJ.CGC Cnpj
                    FROM
                        FAT_CLIENTE FC
                        LEFT JOIN FAT_PESSOA_JURIDICA FPJ ON (FC.CLIENTE = FPJ.CLIENTE)
                        {(exibirRevendaOrigem ? revendaOrigemInner : "")}
                    WHERE
                        FC.FISJUR = 'J'
                        {(filtro.Cliente != null ? "AND FC.CLIENTE = :Cliente" : "")}
                        {(!String.IsNullOrEmpty(filtro.Cnpj) ? "AND FPJ.CGC = :Cnpj" : "")}
                        {(!String.IsNullOrEmpty(filtro.Nome) ? "AND FC.NOME LIKE :Nome" : "")}
                    ";

            // The request binds :Cliente, :Cnpj and the rewritten :Nome.
            var ret = DbContext.ObterLista<ConsultaClienteJuridicoResponse>(sql, filtro);

            return ret;

        }

        /// <summary>
        /// Select somente para clientes da oficina
        /// </summary>
        /// <returns></returns>
        private List<BuscaClienteAtendimentoBalcaoModel> SqlBuscaClienteOficinaPorPlacaOuChassi(DadosPesquisaClienteAtendimentoBalcaoModel item)
        {
            // Origin 19 uses the agenda query, which can apply client, name, plate and chassis.
            // Other origins use the current-owner query, filtered by plate or chassis alone.
            var sql = "";
            if (item.CodigoOrigem == 19)
            {
                sql = MostraClienteAgendaOficina(item);
            }
            else
            {
                // Joins vehicles to their current owner (PROPRIETARIO_ATUAL 'S') and to that
                // owner's customer record. RetornaSqlOficina adds the last maintenance date and
                // the request columns for the chassis.
                sql = RetornaSql("FC") + RetornaSqlOficina() + @", OFS.CHASSI Chassi, OFS.PLACA Placa, OFP.CLIENTE Cliente,
                         		   FPJ.INSCRICAO_ESTADUAL as InscricaoEstadual,
	                           FPJ.INSCRICAO_MUNICIPAL as InscricaoMunicipal,
	                           FPF.DTA_NASCIMENTO as DataNascimento,
	                           FPF.SEXO as Sexo,
	                           FPF.ESTADO_CIVIL as EstadoCivil,
	                           FPF.RAMO_ATIVIDADE as RamoAtividade,
	                           FPF.IDENTIDADE,
	                           FPF.ORGAO_EXPEDIDOR_ID as OrgaoExpedidor,
	                           FPF.CARTEIRA_HABILITACAO as CNH,
	                           FPF.CPF,
	                           FPJ.CGC,
                                   " + UltimoContatoSql() + @"
                         from OFI_FICHA_PROPRIETARIO OFP, OFI_FICHA_SEGUIMENTO OFS, FAT_CLIENTE FC
                           LEFT JOIN FAT_PESSOA_FISICA FPF on  FPF.CLIENTE = FC.CLIENTE
                           LEFT JOIN FAT_PESSOA_JURIDICA FPJ on  FPJ.CLIENTE = FC.CLIENTE
                         where OFP.CHASSI = OFS.CHASSI 
                           AND OFP.CLIENTE = FC.CLIENTE 
                           AND OFP.PROPRIETARIO_ATUAL = 'S'";

                // Plate wins over chassis. The plate is an exact match and the chassis a contains
                // match, both inlined after EscapaSql. Rows sort by customer name, then plate.
                if (!string.IsNullOrEmpty(item.Placa))
                    sql += " and OFS.PLACA = '" + EscapaSql(item.Placa) + "' ";
                else if (!string.IsNullOrEmpty(item.Chassi))
                    sql += " and OFS.CHASSI like '%" + EscapaSql(item.Chassi) + "%' ";

                sql += " order by FC.NOME, OFS.PLACA";

            }

            // The item travels with the SQL for the :Empresa and :Revenda of the last-contact
            // column. On the agenda path it also supplies the :Cliente, :Nome, :Placa and :Chassi
            // filters.
            var ret = DbContext.ObterLista<BuscaClienteAtendimentoBalcaoModel>(sql, item);
            return ret;
        }

        /// <summary>
        /// Retorna sql completo para buscar clientes na agenda da oficina
        /// </summary>
        public string MostraClienteAgendaOficina(DadosPesquisaClienteAtendimentoBalcaoModel item, bool chamadaExternaQuadro = false)
        {
            // The dealership's brand decides whether the Selrozo attendance filter is applied
            // below.
            var marca = new Modulos.GerRevendaModulo(item.Empresa, item.Revenda).Marca;
            // filtro collects AND conditions shared by both UNION branches, each placed after a
            // where 1 = 1 anchor.
            var filtro = "";

            // A client code takes precedence: the name is ignored when Cliente is given.
            if (item.Cliente != null)
                filtro += " AND FC.CLIENTE = :Cliente ";

            else if (!string.IsNullOrEmpty(item.Nome))
            {
                // The % is added on item itself, so :Nome binds as a prefix pattern: "ANA" binds
                // as "ANA%". Unlike the other name filters in this class, the text is not
                // uppercased.
                item.Nome = item.Nome + "%";
                filtro += " AND FC.NOME LIKE :Nome ";
            }

            // Plate and chassis can both apply here, unlike the current-owner query. The chassis
            // becomes a contains pattern on item, so "9BW" binds as "%9BW%".
            if (!string.IsNullOrEmpty(item.Placa))
                filtro += " AND OFS.PLACA = :Placa ";

            if (!string.IsNullOrEmpty(item.Chassi))
            {
                item.Chassi = "%" + item.Chassi + "%";
                filtro += " AND OFS.CHASSI LIKE :Chassi ";
            }

            // May add the attendance condition to filtro. It must run before filtro is copied into
            // both branches below.
            FiltroSelrozoAtendimento(ref filtro, marca, chamadaExternaQuadro, item.Contato);

            // First branch: customers with their current-owner vehicles, left-joined so a customer
            // with no vehicle row still appears when no filter touches OFS. A plate or chassis
            // condition on the null OFS columns removes such rows. Only this branch asks
            // RetornaSql for DISTINCT; UNION removes duplicates across the whole result in any
            // case.
            string sql = RetornaSql("FC", true, true) + RetornaSqlOficina() + @", OFS.CHASSI Chassi, OFS.PLACA Placa, OFP.CLIENTE Cliente,
                         		   FPJ.INSCRICAO_ESTADUAL as InscricaoEstadual,
	                           FPJ.INSCRICAO_MUNICIPAL as InscricaoMunicipal,
	                           FPF.DTA_NASCIMENTO as DataNascimento,
	                           FPF.SEXO as Sexo,
	                           FPF.ESTADO_CIVIL as EstadoCivil,
	                           FPF.RAMO_ATIVIDADE as RamoAtividade,
	                           FPF.IDENTIDADE,
	                           FPF.ORGAO_EXPEDIDOR_ID as OrgaoExpedidor,
	                           FPF.CARTEIRA_HABILITACAO as CNH,
	                           FPF.CPF,
	                           FPJ.CGC,
                                   " + UltimoContatoSql() + @"
                       from FAT_CLIENTE FC
                            left outer join OFI_FICHA_PROPRIETARIO OFP
                         on OFP.CLIENTE            = FC.CLIENTE 
                        and OFP.PROPRIETARIO_ATUAL = 'S'
                            left outer join OFI_FICHA_SEGUIMENTO OFS
                         on OFS.CHASSI  = OFP.CHASSI

                         LEFT JOIN FAT_PESSOA_FISICA FPF on  FPF.CLIENTE = FC.CLIENTE
                         LEFT JOIN FAT_PESSOA_JURIDICA FPJ on  FPJ.CLIENTE = FC.CLIENTE

                      where 1 = 1 " + filtro;

           // Second branch: customers registered as users of a vehicle through
           // OFI_FICHA_PROPRIETARIO_USUARIO.CLIENTE_USUARIO, under the same filter. Both branches
           // build their column lists the same way, as UNION needs. Called with no client, name,
           // plate, chassis or attendance condition, neither branch is restricted.
           sql += " union  " + RetornaSql("FC") + RetornaSqlOficina() + @", OFS.CHASSI Chassi, OFS.PLACA Placa, FPU.CLIENTE Cliente,
                         		   FPJ.INSCRICAO_ESTADUAL as InscricaoEstadual,
	                           FPJ.INSCRICAO_MUNICIPAL as InscricaoMunicipal,
	                           FPF.DTA_NASCIMENTO as DataNascimento,
	                           FPF.SEXO as Sexo,
	                           FPF.ESTADO_CIVIL as EstadoCivil,
	                           FPF.RAMO_ATIVIDADE as RamoAtividade,
	                           FPF.IDENTIDADE,
	                           FPF.ORGAO_EXPEDIDOR_ID as OrgaoExpedidor,
	                           FPF.CARTEIRA_HABILITACAO as CNH,
	                           FPF.CPF,
	                           FPJ.CGC,
                                   " + UltimoContatoSql() + @"

                       from OFI_FICHA_PROPRIETARIO_USUARIO FPU
                            inner join OFI_FICHA_SEGUIMENTO OFS
                         on OFS.CHASSI = FPU.CHASSI
                            inner join FAT_CLIENTE FC
                         on FC.CLIENTE = FPU.CLIENTE_USUARIO
                         
                        LEFT JOIN FAT_PESSOA_FISICA FPF on  FPF.CLIENTE = FC.CLIENTE
                        LEFT JOIN FAT_PESSOA_JURIDICA FPJ on  FPJ.CLIENTE = FC.CLIENTE

                      where 1 = 1 " + filtro;

            
            // The string is returned without being run. The caller executes it with the same item,
            // whose Nome and Chassi now hold the patterns added above.
            return sql;
        }

        /// <summary>
        /// Adiciona o filtro da Selrozo
        /// </summary>
        ///     <param name="filtro"></param>
        /// <returns></returns>
        public void FiltroSelrozoAtendimento(ref string filtro, string marca, bool chamadaExternaQuadro, long? contato)
        {
            // The condition is added only when the brand code is exactly "TOYO", the call is not
            // an external board call, and a contact is given. It keeps customers who are the
            // client of that contact's attendance with ORIGEM 'O', SITUACAO 0 and
            // AGENDAMENTO_ENTREGA other than 'S' (null counts as not 'S'). filtro is passed by
            // ref, so the caller's string grows in place. :Empresa, :Revenda and :Contato bind
            // from the caller's query model.
            if (marca == "TOYO" && !chamadaExternaQuadro && contato != null)
            {
                filtro += @" AND exists (select CTT.CLIENTE 
                                    from OFI_ATENDIMENTO ATD 
                                    inner join CAC_CONTATO CTT 
                                        on (CTT.EMPRESA = ATD.EMPRESA 
                                        and CTT.REVENDA = ATD.REVENDA 
                                        and CTT.CONTATO = ATD.CONTATO) 
                                    where ATD.EMPRESA = :Empresa
                                      and ATD.REVENDA = :Revenda
                                      and ATD.CONTATO = :Contato
                                      and ATD.ORIGEM = 'O'
                                      and (ATD.AGENDAMENTO_ENTREGA <> 'S' or 
                                          ATD.AGENDAMENTO_ENTREGA is null) 
                                      and ATD.SITUACAO = 0 
                                      and CTT.CLIENTE = FC.CLIENTE) ";
            }
        }

        /// <summary>
        /// Retorna um sql da oficina
        /// </summary>
        /// <returns></returns>
        private string RetornaSqlOficina()
        {
            // Starts with a comma so it can follow RetornaSql's column list directly. It refers to
            // the outer OFS alias, so the outer query must have OFI_FICHA_SEGUIMENTO as OFS.
            // UltimaManutencao is the latest closing date among service orders of attendances on
            // that chassis. Solicitacao is the alphabetically first request description among
            // attendances whose service order closed on that same date. With no OFS row, both come
            // out null.
            return $@" ,(select
	                        MAX(ORDEM.DTA_ENCERRAMENTO)
                        from
	                        OFI_ATENDIMENTO ATE,
	                        OFI_ORDEM_SERVICO ORDEM
                        where
	                        ATE.EMPRESA = ORDEM.EMPRESA
	                        and ATE.REVENDA = ORDEM.REVENDA
	                        and ATE.CONTATO = ORDEM.CONTATO
	                        and ATE.CHASSI = OFS.CHASSI) UltimaManutencao,
	                    (select
	                        MIN(SOL.DES_SOLICITACAO)
                        from
	                        OFI_SOLICITACAO SOL,
	                        OFI_ATENDIMENTO ATE,
	                        OFI_ORDEM_SERVICO SERV
                        where
	                        ATE.EMPRESA = SOL.EMPRESA
	                        and ATE.REVENDA = SOL.REVENDA
	                        and ATE.CONTATO = SOL.CONTATO
	                        and ATE.EMPRESA = SERV.EMPRESA
	                        and ATE.REVENDA = SERV.REVENDA
	                        and ATE.CONTATO = SERV.CONTATO
	                        and ATE.CHASSI = OFS.CHASSI
	                        and SERV.DTA_ENCERRAMENTO = (
	                        select
		                        MAX(ORDEM.DTA_ENCERRAMENTO)
	                        from
		                        OFI_ATENDIMENTO ATE,
		                        OFI_ORDEM_SERVICO ORDEM
	                        where
		                        ATE.EMPRESA = ORDEM.EMPRESA
		                        and ATE.REVENDA = ORDEM.REVENDA
		                        and ATE.CONTATO = ORDEM.CONTATO
		                        and ATE.CHASSI = OFS.CHASSI)) Solicitacao ";
        }

        /// <summary>
        /// Verifica se a origem do balcão esta habilita para poder utilizar o recurso de balcão de Oficina para receptivo e presencial
        /// </summary>
        /// <param name="usuario"></param>
        /// <param name="codigoOrigem"></param>
        /// <returns></returns>
        public bool VerificaOrigemOficinaParaReceptivoePresencial(int usuario, int codigoOrigem)
        {
            // Both function checks are queried on every call, whatever the origin code.
            var respPresencial = UsuariosModulo.VerificaFuncao(usuario, Funcao.BALCAOOFICINA_PRESENCIAL);
            var respReceptivo = UsuariosModulo.VerificaFuncao(usuario, Funcao.BALCAOOFICINA_RECEPTIVO);
            // Origin 30 needs the presencial function and origin 31 the receptivo function. A user
            // without it gets a 412 error naming the function and its description.
            if(codigoOrigem == 30 && respPresencial.UsuarioPossuiFuncao != "S")
                throw new BeltaroException("Usuario não possui a função " + respPresencial.Funcao + " - " + respPresencial.DescricaoFuncao, "", httpCode: 412);
            
            if(codigoOrigem == 31 && respReceptivo.UsuarioPossuiFuncao != "S")
                throw new BeltaroException("Usuario não possui a função " + respReceptivo.Funcao + " - " + respReceptivo.DescricaoFuncao, "", httpCode: 412);

            // Origins 30, 31, 19 and 16 count as workshop origins. Any other code returns false
            // without error.
            if (codigoOrigem == 30 || codigoOrigem == 31 || codigoOrigem == 19 || codigoOrigem == 16)
                return true;
            return false;
        }

        /// <summary>
        /// Retorna os parametros de controle dos botoes da recepcao de veiculos
        /// </summary>
        public RecepcaoVeiculosParametrosResult RecepcaoVeiculosParametros(RecepcaoVeiculosParametrosRequest model)
        {
            // Only the test-drive agenda button flag is computed, from the user's permission for
            // function 279.
            return new RecepcaoVeiculosParametrosResult
            {
                BtnAgendaTestDriveVisible = new FuncoesGerais().PermissaoFuncao(model.Usuario, 279)
            };
        }

        /// <summary>
        /// Escapa aspas simples de um valor usado em literal SQL
        /// </summary>
        private static string EscapaSql(string valor)
        {
            // Doubles each single quote so the value can sit inside a '...' SQL literal: O'NEIL
            // becomes O''NEIL. A null value returns null. Values bound through :parameters are not
            // passed through here.
            return valor?.Replace("'", "''");
        }
    }
}
