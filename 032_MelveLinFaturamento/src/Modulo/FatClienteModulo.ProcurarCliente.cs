/*
 * Searches client records by building one SQL query from whichever filters the request fills in,
 * running it and returning the rows. ProcurarCliente turns each filled filter into an " and ..."
 * condition in one string, mostly bound to request properties by name and partly written inline
 * through ListaValoresIn. It changes several request properties in place before binding. With a
 * CPF/CNPJ it builds a UNION of a person-lookup and a company-lookup; otherwise it builds a single
 * select. The two smaller methods read one client phone through a dealer and write a home e-mail
 * by client name.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using MelveLin.ExceptionManager;
using System.Data;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Faturamento.Modulo
{
    public partial class FatClienteModulo : BaseModulo
    {
        /// <summary>
        /// The request object is also the parameter source for the query, so the values this method
        /// rewrites are the ones bound to :Name placeholders. Throws BeltaroException with 412 when
        /// no filter is given or when nothing matches.
        /// </summary>
        public List<ProcurarClienteResult> ProcurarCliente(ProcurarClienteRequest request)
        {
            #region Tratamento parametros              

            // Only a non-empty value is touched, and the cleaned value replaces the caller's,
            // since the same property is later bound to :CnpjCpf and chooses the UNION query.
            if (!string.IsNullOrEmpty(request.CnpjCpf))
            {
                request.CnpjCpf = MelveLin.Utils.CNPComponentes.CNPUtils.LimpaInscEst(request.CnpjCpf);
            }
            #endregion

            // Every condition appended below starts with " and " so it can follow a fixed first
            // condition, and the empty-string check further down depends on this starting empty.
            string where = "";
            if (request.Cliente != null)
            {
                where += " and FC.CLIENTE = :Cliente ";
            }
            if (!string.IsNullOrEmpty(request.NomeCliente))
            {
                // Appending % makes LIKE a prefix match, e.g. "Silva" becomes "Silva%". This
                // changes the caller's object, so reusing the same request adds another %.
                request.NomeCliente = request.NomeCliente + "%";
                where += " and FC.NOME LIKE :NomeCliente ";
            }
            if (!string.IsNullOrEmpty(request.Apelido))
            {
                request.Apelido = request.Apelido + "%";
                where += " and FC.FANTASIA LIKE :Apelido ";
            }
            if (request.Ddd != null)
            {
                where += " and FC.DDD_TELEFONE = :Ddd ";
            }
            if (request.Telefone != null)
            {
                // With the flag set, one number matches either the landline or the mobile column;
                // otherwise only the landline column is compared.
                if (request.ProcuraTelefoneCelular)
                {
                    where += " and (FC.TELEFONE = :Telefone or FC.CELULAR = :Telefone) ";
                }
                else
                {
                    where += " and FC.TELEFONE = :Telefone ";
                }
            }
            if (request.DddCelular != null)
            {
                where += " and FC.DDD_CELULAR = :DddCelular ";
            }
            if (request.Celular != null)
            {
                where += " and FC.CELULAR = :Celular ";
            }
            // The group list is written into the SQL text rather than bound, so it goes through
            // ListaValoresIn, which rejects any item that is not a number or a quoted literal.
            if (!string.IsNullOrEmpty(request.SelGrupoCliente))
            {
                where = where + " and FC.GRUPO_CLIENTE IN (" + ListaValoresIn(request.SelGrupoCliente) + ") ";
            }
            // Each period filter needs both ends; a start without an end, or the reverse, adds
            // nothing.
            if (request.DtaCadastroIni != null && request.DtaCadastroFim != null)
            {
                where += " and FC.DTA_CADASTRO between :DtaCadastroIni and :DtaCadastroFim ";
            }
            if (request.DtaAlteracaoIni != null && request.DtaAlteracaoFim != null)
            {
                where += " and FC.DTA_ULTIMA_ALTERACAO between :DtaAlteracaoIni and :DtaAlteracaoFim ";
            }
            if (request.DtaUltMovimentoIni != null && request.DtaUltMovimentoFim != null)
            {
                where += " and FC.DTA_ULTIMO_MOVIMENTO between :DtaUltMovimentoIni and :DtaUltMovimentoFim ";
            }
            if (request.DtaReservaCreditoIni != null && request.DtaReservaCreditoFim != null)
            {
                // The end date moves forward one day, so reservations with a time part on the last
                // chosen day still fall inside the between, e.g. an end of the 10th becomes the
                // 11th at midnight.
                request.DtaReservaCreditoFim = (request.DtaReservaCreditoFim.Value.AddDays(1));
                where += " and SRC.DATA_RESERVA between :DtaReservaCreditoIni and :DtaReservaCreditoFim ";
            }
            if (request.DtaReservaCreditoIni != null && request.DtaReservaCreditoFim != null)
            {
                where += " and SRC.DATA_RESERVA between :DtaReservaCreditoIni and :DtaReservaCreditoFim ";
            }
            // Convert.ToChar("S") is the char 'S', so each of these flags filters only when it is
            // exactly 'S'; any other value adds no condition.
            if (request.ClienteSistematica == Convert.ToChar("S"))
            {
                where += "  and FC.SISTEMATICA = 'S' ";
            }
            if (request.ClienteBolsao == Convert.ToChar("S"))
            {
                where += "  and FC.BOLSAO = 'S' ";
            }
            if (request.OficinaPropria == Convert.ToChar("S"))
            {
                where += "  and FC.OFICINA_PROPRIA = 'S' ";
            }
            if (request.EstoqueProprio == Convert.ToChar("S"))
            {
                where += "  and FC.ESTOQUE_PROPRIO = 'S' ";
            }
            // This only adds the join condition on FCR; the FCR table itself is added to the FROM
            // list further down under the same test, so the two must stay in step.
            if (!string.IsNullOrEmpty(request.SelRegiao))
            {
                where = where + " and FC.CLIENTE = FCR.CLIENTE  \n" +
                                @"                           and FCR.REGIAO  IN (" + ListaValoresIn(request.SelRegiao) + ") ";
            }
            // An exists subquery needs no extra table in the FROM list, so clients with any of the
            // listed events match without repeating rows.
            if (!string.IsNullOrEmpty(request.SelListaEventos))
            {
                where = where + " and exists (Select EVENTO from FAT_CLIENTE_EVENTOS\n" +
                                @"                                where EMPRESA = FC.EMPRESA_ORIGEM
                                     and CLIENTE = FC.CLIENTE
                                     and EVENTO in (" + ListaValoresIn(request.SelListaEventos) + ")) ";
            }
            if (!string.IsNullOrEmpty(request.Email))
            {
                // Each coalesce prefers one address and falls back to the other, so with both
                // addresses present either one can match, and with one missing the other is used.
                // The columns are lowered but the entered text is not.
                request.Email = request.Email + "%";
                where += "  and  ( (coalesce( lower(FC.E_MAIL_CASA) ,lower(FC.E_MAIL_TRABALHO))) LIKE :Email \n" +
                                @"                                or     (coalesce( lower(FC.E_MAIL_TRABALHO) ,lower(FC.E_MAIL_CASA))) LIKE :Email ) ";
            }
            if (!string.IsNullOrEmpty(request.Cidade))
            {
                // The entered city is lowered to match the lowered columns, and gets a trailing %
                // for a prefix match on the delivery or billing city.
                request.Cidade = request.Cidade.ToLower() + "%";
                where += "  and  ( (coalesce( lower(FC.municipio_entrega) ,lower(FC.municipio_cobranca))) LIKE :Cidade \n" +
                                @"                                or     (coalesce( lower(FC.municipio_cobranca) ,lower(FC.municipio_entrega))) LIKE :Cidade ) ";
            }
            if (request.TipoPessoa != null)
            {
                // The raw value is cast to the enum; a value outside the three named members falls
                // to default and adds no filter.
                switch ((TipoPessoa?)request.TipoPessoa)
                {
                    case TipoPessoa.Fisica:
                        where += " and FC.FISJUR = 'F' ";
                        break;
                    case TipoPessoa.Juridica:
                        where += " and FC.FISJUR = 'J' ";
                        break;
                    case TipoPessoa.Orgao:
                        where += " and FC.FISJUR = 'O' ";
                        break;
                    default:
                        break;
                }
            }
            if (request.TipoClienteEspecial == Convert.ToChar("S") ||
                request.TipoClienteNormal == Convert.ToChar("S") ||
                request.TipoClienteProspeccao == Convert.ToChar("S") ||
                request.TipoClienteListaNegra == Convert.ToChar("S") ||
                request.TipoClienteOuro == Convert.ToChar("S") ||
                request.TipoClientePrata == Convert.ToChar("S") ||
                request.TipoClienteBronze == Convert.ToChar("S"))
            {
                // The outer test ensures at least one code is added, so the trailing comma removed
                // below is always a separator and never the "(".
                string TipoClise = "(";
                if (request.TipoClienteEspecial == Convert.ToChar("S"))
                {
                    TipoClise = TipoClise + "'E'" + ",";
                }
                if (request.TipoClienteNormal == Convert.ToChar("S"))
                {
                    TipoClise = TipoClise + "'N'" + ",";
                }
                if (request.TipoClienteProspeccao == Convert.ToChar("S"))
                {
                    TipoClise = TipoClise + "'P'" + ",";
                }
                if (request.TipoClienteListaNegra == Convert.ToChar("S"))
                {
                    TipoClise = TipoClise + "'L'" + ",";
                }
                if (request.TipoClienteOuro == Convert.ToChar("S"))
                {
                    TipoClise = TipoClise + "'1'" + ",";
                }
                if (request.TipoClientePrata == Convert.ToChar("S"))
                {
                    TipoClise = TipoClise + "'2'" + ",";
                }
                if (request.TipoClienteBronze == Convert.ToChar("S"))
                {
                    TipoClise = TipoClise + "'3'" + ",";
                }
                // Example: Especial and Ouro set give "('E','1'," which becomes "('E','1')" after
                // dropping the last comma.
                TipoClise = (TipoClise.Remove(TipoClise.Length - 1) + ")");
                where = where + " and FC.TIPOCLI in " + TipoClise;
            }
            if (request.PessoaFisicaTitular == Convert.ToChar("S") ||
                request.PessoaFisicaConjuge == Convert.ToChar("S") ||
                request.PessoaFisicaDependente == Convert.ToChar("S"))
            {
                // Same pattern as the client-type list: the outer test ensures one code at least,
                // e.g. only Conjuge set gives "('C')".
                string TipoDependente = "(";
                if (request.PessoaFisicaTitular == Convert.ToChar("S"))
                {
                    TipoDependente = TipoDependente + "'T'" + ",";
                }
                if (request.PessoaFisicaConjuge == Convert.ToChar("S"))
                {
                    TipoDependente = TipoDependente + "'C'" + ",";
                }
                if (request.PessoaFisicaDependente == Convert.ToChar("S"))
                {
                    TipoDependente = TipoDependente + "'D'" + ",";
                }
                TipoDependente = (TipoDependente.Remove(TipoDependente.Length - 1) + ")");
                where = where + " and FC.TIPO_DEPENDENTE in " + TipoDependente + " ";
            }

            // :Empresa and :Revenda come from request properties of those names; the FCV table is
            // added to the FROM list below under the same test.
            if (!string.IsNullOrEmpty(request.SelVendedor))
            {
                where += $@"  and FCV.EMPRESA = :Empresa
                            and FCV.REVENDA = :Revenda
                            and FCV.CLIENTE = FC.CLIENTE 
                            and FCV.VENDEDOR IN ({ListaValoresIn(request.SelVendedor)})";
            }
            if (!string.IsNullOrEmpty(request.NumeroDn))
            {
                // Only the bound DN value is trimmed; FPJ is present in every query form built
                // below, so this condition is valid in each.
                request.NumeroDn = request.NumeroDn.Trim();
                where += "  and FPJ.DN = :NumeroDn ";
            }
            if (!string.IsNullOrEmpty(request.InscricaoEstadual))
            {
                request.InscricaoEstadual = request.InscricaoEstadual + "%";
                where += " and FC.INSCRICAO_ESTADUAL LIKE :InscricaoEstadual ";
            }
            // The test runs before the inactive-clients condition is prepended, so where is empty
            // only when no filter was set. A CPF/CNPJ alone is enough because it is bound directly
            // in the UNION query.
            if (string.IsNullOrEmpty(where) && string.IsNullOrEmpty(request.CnpjCpf))
            {
                // 412 is the status carried by the exception for this missing-input case, the same
                // one used for no results and for a rejected list.
                throw new BeltaroException("Nenhuma opção do filtro foi preenchida. Utilize os campos da tela para filtrar os registros desejados.", null, 412);
            }
            where = " and ((FC.INATIVO_CONSULTAS = 'N') or (FC.INATIVO_CONSULTAS is null)) " + where;
            // The fixed inactive condition now always opens where, which the non-UNION branch
            // relies on when it strips the first "and".
            var sql = "";
            // The credit-reservation filter in where uses SRC, so each branch below adds this join
            // when that period is given.
            var joinReservaCredito = @" inner join CAC_CONTATO CC on
                                    (CC.CLIENTE = FC.CLIENTE)
                                  inner join SCA_RESERVA_CREDITO SRC on
                                    (SRC.EMPRESA = CC.EMPRESA
                                    and SRC.REVENDA = CC.REVENDA
                                    and SRC.CONTATO = CC.CONTATO) ";
            // The number is tried both as a CPF on FPF and as a CGC on FPJ, and UNION merges the
            // two result sets and drops duplicate rows. The same where is appended to both
            // selects, so every alias it names must exist in each.
            if (!string.IsNullOrEmpty(request.CnpjCpf))
            {
                sql = "select distinct CASE WHEN FC.FISJUR = 'J'\n" +
                                        @"                                        THEN CAST(FPJ.CGC AS VARCHAR(14)) 
                                        ELSE CAST(FPF.CPF AS VARCHAR(11)) 
                                        END CgcCpf,
                              FC.CLIENTE Cliente,
							  FC.NOME Nome,
							  FC.FANTASIA Fantasia,
							  FC.LOGRADOURO_ENTREGA LogradouroEntrega,
							  FC.COMPLEMENTO_ENTREGA ComplementoEntrega,
							  FC.BAIRRO_ENTREGA BairroEntrega,
							  FC.MUNICIPIO_ENTREGA MunicipioEntrega,
							  FC.UF_ENTREGA UfEntrega,
							  FC.CEP_ENTREGA CepEntrega,
							  FC.E_MAIL_CASA EMailCasa,
							  FC.E_MAIL_TRABALHO EMailTrabalho,
							  FC.DTA_CADASTRO DtaCadastro,
							  FC.DTA_ULTIMO_MOVIMENTO DtaUltimoMovimento,
							  FC.TELEFONE Telefone,
							  FC.USUARIO Usuario,

							   case FPF.TRATAMENTO_PESSOA     
                                  when '01' then 'SR.'
                                  when '02' then 'SRA.'
                                  when '03' then 'SRTA.'
                              end DesTratamentoPessoa, 
							  '' InscricaoEstadual,
							  GTI.DES_TIPOVIA DesTipovia
                        from FAT_CLIENTE FC  
                             left outer join GER_TIPOVIA GTI on 
                                     (FC.TIPOVIA_ENTREGA = GTI.TIPOVIA)
                             LEFT OUTER JOIN FAT_PESSOA_JURIDICA FPJ on FC.CLIENTE = FPJ.CLIENTE ";
                // Only with both ends of the reservation period does the where hold SRC
                // conditions, so the join is added under the same test in each query form.
                if (request.DtaReservaCreditoIni != null && request.DtaReservaCreditoFim != null)
                {
                    sql += joinReservaCredito;
                }
                // The comma starts an old-style comma-separated table list after the joins; each
                // optional table carries its own trailing comma so the list always ends with the
                // fixed person table.
                sql += ", ";
                if (!string.IsNullOrEmpty(request.SelVendedor))
                {
                    sql += " FAT_CLIENTE_VENDEDOR FCV,  ";
                }
                if (!string.IsNullOrEmpty(request.SelRegiao))
                {
                    sql += " FAT_CLIENTE_REGIAO FCR, ";
                }
                // In this first select FPF is required through the where, and FPJ is left-joined
                // only to give the CGC when FISJUR is 'J'.
                sql += @" FAT_PESSOA_FISICA FPF
                        where FC.CLIENTE = FPF.CLIENTE
                        and   FPF.CPF    = :CnpjCpf
                       " + where + @"
                        union
                        select distinct CAST(FPJ.CGC AS VARCHAR(14)) CgcCpf,
                              FC.CLIENTE Cliente,
                              FC.NOME Nome,
                              FC.FANTASIA Fantasia,
                              FC.LOGRADOURO_ENTREGA LogradouroEntrega,
                              FC.COMPLEMENTO_ENTREGA ComplementoEntrega,
                              FC.BAIRRO_ENTREGA BairroEntrega,
                              FC.MUNICIPIO_ENTREGA MunicipioEntrega,
                              FC.UF_ENTREGA UfEntrega,
                              FC.CEP_ENTREGA CepEntrega,
                              FC.E_MAIL_CASA EMailCasa,
                              FC.E_MAIL_TRABALHO EMailTrabalho,
                              FC.DTA_CADASTRO DtaCadastro,
                              FC.DTA_ULTIMO_MOVIMENTO DtaUltimoMovimento,
                              FC.TELEFONE Telefone,
                              FC.USUARIO Usuario,
                              cast('' as varchar(15)) DesTratamentoPessoa,
                              FPJ.INSCRICAO_ESTADUAL InscricaoEstadual,
                              GTI.DES_TIPOVIA DesTipovia
                        from FAT_CLIENTE FC
                             left outer join GER_TIPOVIA GTI on 
                                     (FC.TIPOVIA_ENTREGA = GTI.TIPOVIA) ";
                // The second select repeats the join and table-list rules of the first, with FPJ
                // as the fixed final table.
                if (request.DtaReservaCreditoIni != null && request.DtaReservaCreditoFim != null)
                {
                    sql += joinReservaCredito;
                }
                sql += ", ";
                if (!string.IsNullOrEmpty(request.SelVendedor))
                {
                    sql += " FAT_CLIENTE_VENDEDOR FCV,  ";
                }
                if (!string.IsNullOrEmpty(request.SelRegiao))
                {
                    sql += " FAT_CLIENTE_REGIAO FCR, ";
                }
                // The inscription is filled only in this company half; the person half returns an
                // empty string for it.
                sql += @"  FAT_PESSOA_JURIDICA FPJ
                        where FC.CLIENTE = FPJ.CLIENTE
                        and   FPJ.CGC    = :CnpjCpf " + where;
            }
            else
            {
                // Without a number both person tables are left-joined, so CgcCpf picks the CGC or
                // CPF from FISJUR and clients lacking either row are still returned.
                sql = "select distinct CASE WHEN FC.FISJUR = 'J'\n" +
                                        @"                                        THEN CAST(FPJ.CGC AS VARCHAR(14)) 
                                        ELSE CAST(FPF.CPF AS VARCHAR(11)) 
                                        END CgcCpf, 
                              FC.CLIENTE Cliente,
							  FC.NOME Nome,
							  FC.FANTASIA Fantasia,
							  FC.LOGRADOURO_ENTREGA LogradouroEntrega,
							  FC.COMPLEMENTO_ENTREGA ComplementoEntrega,
							  FC.BAIRRO_ENTREGA BairroEntrega,
							  FC.MUNICIPIO_ENTREGA MunicipioEntrega,
							  FC.UF_ENTREGA UfEntrega,
							  FC.CEP_ENTREGA CepEntrega,
							  FC.E_MAIL_CASA EMailCasa,
							  FC.E_MAIL_TRABALHO EMailTrabalho,
							  FC.DTA_CADASTRO DtaCadastro,
							  FC.DTA_ULTIMO_MOVIMENTO DtaUltimoMovimento,
							  FC.TELEFONE Telefone,
							  FC.USUARIO Usuario,

							   case FPF.TRATAMENTO_PESSOA     
                                  when '01' then 'SR.'
                                  when '02' then 'SRA.'
                                  when '03' then 'SRTA.'
                              end DesTratamentoPessoa, 
							  FPJ.INSCRICAO_ESTADUAL InscricaoEstadual,
							  GTI.DES_TIPOVIA DesTipovia
                        from FAT_CLIENTE FC
                             left outer join GER_TIPOVIA GTI on 
                                     (FC.TIPOVIA_ENTREGA = GTI.TIPOVIA)
                             LEFT OUTER JOIN FAT_PESSOA_FISICA   FPF on FC.CLIENTE = FPF.CLIENTE
                             LEFT OUTER JOIN FAT_PESSOA_JURIDICA FPJ on FC.CLIENTE = FPJ.CLIENTE ";
                if (request.DtaReservaCreditoIni != null && request.DtaReservaCreditoFim != null)
                {
                    sql += joinReservaCredito;
                }
                // Here each optional table carries a leading comma because the list follows the
                // joins directly, with no fixed final table.
                if (!string.IsNullOrEmpty(request.SelVendedor))
                {
                    sql += ", FAT_CLIENTE_VENDEDOR FCV ";
                }
                if (!string.IsNullOrEmpty(request.SelRegiao))
                {
                    sql += ", FAT_CLIENTE_REGIAO FCR ";
                }
                // where always starts with " and ((FC.INATIVO...", so IndexOf("and ") is 1 and the
                // start passed is 4, just past that first "and", letting the remaining conditions
                // follow "where".
                sql += " where " + CNPUtils.Copy(where, where.IndexOf("and ") + 3, where.Length) + " ";
            }

            var clientes = DbContext.ObterLista<ProcurarClienteResult>(sql, request);
            // An empty result is raised as a 412 instead of being returned, so callers get either
            // at least one row or an exception.
            if (!clientes.Any())
            {
                throw new BeltaroException("Nenhum registro foi encontrado para as opções informadas.", null, 412);
            }
            return clientes;
        }

        /// <summary>
        /// Splits on commas, trims each part and requires it to be a number, e.g. -12 or 3.5, or a
        /// single-quoted literal whose inner quotes are doubled. Example: "1, 'A'" returns "1,'A'".
        /// A quoted value holding a comma is split in two, so both parts fail; an empty part, as in
        /// "1,,2", also fails and raises 412.
        /// </summary>
        private static string ListaValoresIn(string lista)
        {
            var itens = new List<string>();
            foreach (var parte in lista.Split(','))
            {
                var item = parte.Trim();
                if (!Regex.IsMatch(item, @"^(-?\d+(\.\d+)?|'([^']|'')*')$"))
                {
                    throw new BeltaroException("Lista de valores do filtro inválida.", null, 412);
                }
                itens.Add(item);
            }
            return string.Join(",", itens);
        }

        /// <summary>
        /// Reads the TELEFONE of the client that GER_REVENDA links to the given company and dealer;
        /// the optional transaction lets the read run inside a caller's transaction.
        /// </summary>
        public string RetornaTelefoneClienteRevenda(int empresa, int revenda, IDbTransaction transaction = null)
        {
            var telefone = DbContext.Obter<string>(@"select C.TELEFONE from FAT_CLIENTE C INNER JOIN GER_REVENDA R ON C.CLIENTE = R.CLIENTE
                                               where R.EMPRESA = :empresa and R.REVENDA = :revenda", new { empresa, revenda }, transaction);
            return telefone;
        }
        /// <summary>
        /// The match is on NOME alone, so every client row with exactly that name gets the new home
        /// e-mail.
        /// </summary>
        public void AtualizaEmailCasa(string email, string nomeCliente, IDbTransaction transaction = null)
        {
            DbContext.Execute(@"update FAT_CLIENTE set E_MAIL_CASA = :email
                                  where NOME = :nomeCliente", new { email, nomeCliente }, transaction);
        }
    }
}
