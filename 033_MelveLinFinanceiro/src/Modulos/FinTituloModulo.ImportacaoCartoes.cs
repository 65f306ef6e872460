/*
 * Builds and runs the SQL that finds card titles (TIPO 'CT') in FIN_TITULO for a card-settlement
 * import, joined to FAT_CLIENTE by customer and to FIN_BANCO by company, branch and bank, and
 * narrowed by the bank's LAYOUT letter. Every search puts a scope fragment from
 * CNPUtils.SQLEmpresaRevendaCNPUtils over T.EMPRESA and T.REVENDA and a digits-only bank list from
 * ListaBancos into the text. The statement's NSU, network NSU, authorization, transaction or
 * payment ID is then matched, mostly both as stored and with leading zeros stripped, using SQL
 * Server functions or the two-argument LTRIM of the other database. Two searches come in two
 * steps: a Monta method returns SQL text, and a separate Obter method runs it with values whose
 * names must equal the placeholders in that text.
 */
using MelveLin.DTO.Models.Financeiro;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using MelveLin.DTO.Models.Financeiro.ImportacaoPagamento;

namespace MelveLin.Financeiro.Modulos
{
    public partial class FinTituloModulo : BaseModulo
    {
        #region Métodos ImportaArqCartao

        /// <summary>
        /// Returns the card titles of the listed banks whose NSU or network NSU equals nsu, whose
        /// installment equals parcela, and whose bank establishment, or one of the bank's rows in
        /// FIN_BANCO_ESTABELECIMENTO, equals estab. The base text keeps the $FilialLogada and
        /// $Banco markers, which are replaced only after the dialect-specific tail has been
        /// attached.
        /// </summary>
        public List<ObterTituloModel> ObterTituloImportaCartaoCredito(string filiais, string banco, string parcela, string nsu, string estab)
        {
            // Base join: title to customer by CLIENTE and to bank by EMPRESA, REVENDA and BANCO,
            // keeping only banks whose LAYOUT is 'C'. C.CLIENTE comes out under the same alias as
            // T.CLIENTE, and the join makes both hold the same value.
            const string sql = @"select T.EMPRESA Empresa, 
                                  T.REVENDA Revenda, 
                                  T.TITULO Titulo, 
                                  T.DUPLICATA Duplicata, 
                                  T.NUMERO_LOTE_CARTAO NumeroLoteCartao, 
                                  T.CLIENTE Cliente, 
                                  T.VAL_TITULO ValTitulo, 
                                  T.ORIGEM Origem, 
                                  T.DEPARTAMENTO Departamento, 
                                  C.NOME Nome, 
                                  C.CLIENTE Cliente, 
                                  B.ESTABELECIMENTO Estabelecimento, 
                                  T.BANCO Banco, 
                                  B.DES_BANCO DesBanco, 
                                  T.OPERACAO Operacao
                           from FIN_TITULO T, FAT_CLIENTE C, FIN_BANCO B 
                           where ($FilialLogada) and 
                                  C.CLIENTE = T.CLIENTE and 
                                  B.EMPRESA = T.EMPRESA and 
                                  B.REVENDA = T.REVENDA and 
                                  B.BANCO = T.BANCO and B.LAYOUT = 'C'";
            // Restricts the rows to the given banks, type 'CT' and status 'EM'. $Banco stays
            // literal here and is replaced by the checked code list further down.
            const string sql1 = sql + @" and T.BANCO IN ($Banco) and 
                          T.TIPO = 'CT' and 
                          T.STATUS = 'EM'";
            string sql2;
            // The two branches differ only in how leading zeros are stripped, and both end by
            // storing the full text in sql2.
            if (DbContext.IsSqlServer())
            {
                // PATINDEX('%[a-z,1-9]%') finds the first letter, comma or non-zero digit, and
                // SUBSTRING takes the text from there to the end. Example: for NSU '000123',
                // PATINDEX gives 4 and SUBSTRING('000123', 4, 6) gives '123', so an nsu of '123'
                // matches, and so does '000123' through the plain equality.
                const string sql3 = @" and (T.NSU = :Nsu or 
                                SUBSTRING(T.NSU,PATINDEX('%[a-z,1-9]%',T.NSU),LEN(T.NSU)) = :Nsu or 
                                T.NSU_REDE = :Nsu or 
                                SUBSTRING(T.NSU_REDE,PATINDEX('%[a-z,1-9]%',T.NSU_REDE),LEN(T.NSU_REDE)) = :Nsu )";
                // Installments are compared as numeric(2), so a stored '01' equals a parcela of
                // '1'. The establishment may match FIN_BANCO itself, raw or zero-stripped, or any
                // FIN_BANCO_ESTABELECIMENTO row with the same company, branch and bank.
                const string sql4 = sql3 + @" and cast(T.DUPLICATA as numeric(2)) = cast(:Parcela as numeric(2)) and 
                               ((B.ESTABELECIMENTO = :Estab or 
                               SUBSTRING(B.ESTABELECIMENTO,PATINDEX('%[a-z,1-9]%',B.ESTABELECIMENTO),LEN(B.ESTABELECIMENTO)) = :Estab) or 
                               exists (SELECT EMPRESA 
                                       FROM FIN_BANCO_ESTABELECIMENTO BE
                                       WHERE BE.EMPRESA = B.EMPRESA 
                                         AND BE.REVENDA = B.REVENDA 
                                         AND BE.BANCO   = B.BANCO   
                                         AND (BE.ESTABELECIMENTO = :Estab or 
                                             SUBSTRING(BE.ESTABELECIMENTO,PATINDEX('%[a-z,1-9]%',BE.ESTABELECIMENTO),LEN(BE.ESTABELECIMENTO)) = :Estab)))";
                sql2 = sql1 + sql4;
            }
            else
            {
                // LTRIM(x, 0) removes leading '0' characters, so a stored '000123' is compared as
                // '123'.
                const string sql3 = @" and (T.NSU = :Nsu or
                               Ltrim(T.NSU,0) = :Nsu or
                               T.NSU_REDE = :Nsu or
                               Ltrim(T.NSU_REDE,0) = :Nsu)";
                // The establishment is compared here only in zero-stripped form: with an estab of
                // '45', a stored '00045' matches on FIN_BANCO or on FIN_BANCO_ESTABELECIMENTO.
                const string sql4 = sql3 + @" and cast(T.DUPLICATA as numeric(2)) = cast(:Parcela as numeric(2)) and
                              (Ltrim(B.ESTABELECIMENTO,0) = :Estab or
                               exists (SELECT EMPRESA
                                       FROM FIN_BANCO_ESTABELECIMENTO BE 
                                       WHERE BE.EMPRESA = B.EMPRESA
                                         AND BE.REVENDA = B.REVENDA
                                         AND BE.BANCO   = B.BANCO
                                         AND Ltrim(BE.ESTABELECIMENTO,0) = :Estab ))";

                sql2 = sql1 + sql4;
            }

            // Scope fragment over T.EMPRESA and T.REVENDA, built from filiais and inserted as SQL
            // text where $FilialLogada stands.
            var cnpComponente = CNPUtils.SQLEmpresaRevendaCNPUtils(filiais, "T.EMPRESA", "T.REVENDA", 2, false, false);
            // ListaBancos throws on any code that is not all digits before the query runs, so only
            // digits and commas reach the IN list.
            var sFinal = sql2.Replace("$FilialLogada", cnpComponente)
                             .Replace("$Banco", ListaBancos(banco));

            // The three values are bound as :Nsu, :Parcela and :Estab. The property names of the
            // anonymous object must stay equal to those placeholders.
            return DbContext.ObterLista<ObterTituloModel>(sFinal, new { Nsu = nsu, Parcela = parcela, Estab = estab }, buffered: true);
        }

        /// <summary>
        /// Runs the same title search as the method above but without the establishment condition.
        /// It also returns a fee rate that takes the title's own TAXA_ADMINISTRADORA and falls back
        /// to the bank's when the title's is null. The scope fragment and the bank list go straight
        /// into the interpolated text, with no markers to replace.
        /// </summary>
        public List<ObterTitulosCieloReg2Capa6Model> ObterTitulosCieloReg2Capa6(string filiais, string banco, string parcela, string nsu)
        {
            string sql = $@"select T.EMPRESA Empresa, 
                                   T.REVENDA Revenda,
                                   T.TITULO Titulo,
                                   T.DUPLICATA Duplicata,
                                   T.NUMERO_LOTE_CARTAO NumeroLoteCartao,
                                   T.CLIENTE Cliente,
                                   T.VAL_TITULO ValTitulo,
                                   T.ORIGEM Origem,
                                   T.DEPARTAMENTO Departamento,
                                   C.NOME Nome,
                                   B.ESTABELECIMENTO Estabelecimento, 
                                   T.BANCO Banco, 
                                   B.DES_BANCO DesBanco,                            
                                   COALESCE(T.TAXA_ADMINISTRADORA, B.TAXA_ADMINISTRADORA) TaxaAdministradora
                            from FIN_TITULO T, FAT_CLIENTE C, FIN_BANCO B
                            where {CNPUtils.SQLEmpresaRevendaCNPUtils(filiais, "T.EMPRESA", "T.REVENDA", 2, false, false)} 
                              and C.CLIENTE = T.CLIENTE
                              and B.EMPRESA = T.EMPRESA
                              and B.REVENDA = T.REVENDA
                              and B.BANCO  = T.BANCO
                              and B.LAYOUT = 'C'
                              and T.BANCO IN ({ListaBancos(banco)})
                              and T.TIPO = 'CT'
                              and T.STATUS = 'EM'";

            // Adds the NSU condition in the current dialect. Both forms accept the stored value
            // either raw or with leading zeros stripped.
            if (DbContext.IsSqlServer())
            {
                sql += @" and (T.NSU = :Nsu  
                               or SUBSTRING(T.NSU,PATINDEX('%[a-z,1-9]%',T.NSU),LEN(T.NSU)) = :Nsu 
                               or T.NSU_REDE = :Nsu 
                               or SUBSTRING(T.NSU_REDE,PATINDEX('%[a-z,1-9]%',T.NSU_REDE),LEN(T.NSU_REDE)) = :Nsu )";
            }
            else
            {
                sql += @" and (T.NSU = :Nsu
                              or Ltrim(T.NSU,0) = :Nsu
                              or T.NSU_REDE = :Nsu
                              or Ltrim(T.NSU_REDE,0) = :Nsu)";
            }

            // Appended after the NSU group, so the installment is required on both paths. The
            // numeric comparison makes '1' and '01' equal.
            sql += @" and cast(T.DUPLICATA as numeric(2)) = cast(:Parcela as numeric(2))";

            // Only Nsu and Parcela are bound, because the text uses no other placeholder.
            return DbContext.ObterLista<ObterTitulosCieloReg2Capa6Model>(
                sql,
                new { Nsu = nsu, Parcela = parcela },
                buffered: true);
        }

        /// <summary>
        /// Builds, but does not run, the title search; ObterTitulosDTEF runs the result and binds
        /// values under the placeholder names used here. Layouts 5 and 3 get a CASE of WHEN clauses
        /// with the values written in as literals. Any other layout gets bind placeholders chosen
        /// by the flags in param. On that other path, when neither NSU flag is set and the
        /// transaction ID is blank, the method returns an empty string instead of SQL.
        /// </summary>
        public string MontaSqlObterTitulosDTEF(InicialImportacaoRequest request, ParametrosDtef param)
        {
            // Pieces assembled below: the store and network NSU match conditions, the guards that
            // skip stored NSUs made only of zeros, and the nested CASE together with its separate
            // run of END keywords.
            var sLcWhereNSULoja = string.Empty;
            var sLcNSULoja_VerificaZerosCampoBanco = string.Empty;
            var sLcNSURede_VerificaZerosCampoBanco = string.Empty;
            var sLcWhereNSURede = string.Empty;
            var sLcFiltroCase = string.Empty;
            string sLcFiltroCaseEnd;
            // strFiltro collects the alternatives that are finally added as one AND ( ... ) group.
            string strFiltro = string.Empty;

            // Starts from the select, the joins and the scope. Layout 3 also adds B.LAYOUT = 'D'
            // at this point.
            var sql = ObterSqlDTEF(request);

            // Layouts 5 and 3 ignore the BoLc flags and the payment ID. Matching there runs only
            // through the CASE built from the four raw values.
            if (request.Layout == 5 || request.Layout == 3)
            {
                // Throws a BeltaroException with an empty message when all four values are blank
                // after trimming, so the CASE below never ends up with no WHEN at all.
                ValidaRetornaDTEF(param.SLcTransactionID, param.SLcNSULoja, param.SLcNSURede, param.SLcNumeroAutorizacaoCartao);

                // Opens the CASE. AddWhenDTEF adds the WHEN clauses and closes it with END) = 1.
                sql += " AND  (CASE ";

                sql = AddWhenDTEF(param.SLcTransactionID, param.SLcNSULoja, param.SLcNSURede, param.SLcNumeroAutorizacaoCartao, sql);
            }
            else
            {

                // Each helper returns its condition only when its flag is set. Otherwise the empty
                // string passed in comes back unchanged.
                sLcWhereNSULoja = ObterSqlDTEFBoLcNSULoja(param.BoLcNSULoja, sLcWhereNSULoja);
                sLcWhereNSURede = ObterSqlDTEFboLcNSURede(param.BoLcNSURede, sLcWhereNSURede);


                // With no NSU flag and a blank transaction ID there is nothing to match, so no SQL
                // is built. A payment ID on its own does not prevent this return.
                if ((param.BoLcNSURede == false) && (param.BoLcNSULoja == false) && (string.IsNullOrEmpty(param.SLcTransactionID.Trim())))
                {
                    return string.Empty;
                }

                strFiltro = string.Empty;

                // The transaction and payment conditions become the first alternatives, and the
                // NSU CASE below is added after them.
                strFiltro = ObterSQlTranPayDTEF(param.SLcTransactionID, param.SLcPaymentID, strFiltro);

                if (param.BoLcNSULoja || param.BoLcNSURede)
                {
                    // Gets guards that are added to each WHEN test, so that a stored NSU made only
                    // of zeros never takes a branch.
                    ObterSqlVerificaZerosDTEF(out sLcNSULoja_VerificaZerosCampoBanco, out sLcNSURede_VerificaZerosCampoBanco);

                    // When a transaction or payment condition already exists, the CASE becomes an
                    // OR alternative to it.
                    strFiltro = ValidaDTEF(strFiltro);

                    sLcFiltroCase = string.Empty;
                    sLcFiltroCaseEnd = string.Empty;

                    // With both flags set, the first branch needs both NSUs present and both
                    // matching. The store-only and network-only branches added next become its
                    // ELSE fallbacks.
                    if ((param.BoLcNSULoja) && (param.BoLcNSURede))
                    {
                        sLcFiltroCase = ValidaFiltroCaseDTEF(sLcFiltroCase);

                        sLcFiltroCase +=
                            $@" case when (T.NSU <> ' ') and (T.NSU is not null) {sLcNSULoja_VerificaZerosCampoBanco}
                                   and (T.NSU_REDE <> ' ') and (T.NSU_REDE is not null) {sLcNSURede_VerificaZerosCampoBanco}
                                   then
                                     case when ( {sLcWhereNSULoja} and 
                                                 {sLcWhereNSURede} ) then 'TRUE' else 'FALSE' END ";

                        // Closes the outer CASE just opened. The ENDs are kept apart because the
                        // ELSE branches added later must sit inside that CASE.
                        sLcFiltroCaseEnd += " end ";
                    }

                    // Order matters. When both stored NSUs pass their guards, the first branch
                    // alone decides 'TRUE' or 'FALSE', and the fallbacks only serve rows where one
                    // NSU is blank, null or all zeros. The store branch is tried before the
                    // network branch.
                    ObterSQLboLcNSULojaDTEF(param.BoLcNSULoja, sLcWhereNSULoja, sLcNSULoja_VerificaZerosCampoBanco, ref sLcFiltroCase, ref sLcFiltroCaseEnd);

                    ObterSQLboLcNSURedeDTEF(param.BoLcNSURede, sLcWhereNSURede, sLcNSURede_VerificaZerosCampoBanco, ref sLcFiltroCase, ref sLcFiltroCaseEnd);

                    // Each CASE opened above added one ' end ', so the text balances. Example with
                    // both flags: three nested CASEs and three ENDs. A row with a valid NSU but an
                    // empty NSU_REDE fails the first guard and is settled by the store-only test.
                    // A row that passes no guard gets NULL, which is not 'TRUE', so it is
                    // excluded.
                    sLcFiltroCase = $"(( {sLcFiltroCase} {sLcFiltroCaseEnd} ) = 'TRUE' ) ";

                    strFiltro += sLcFiltroCase;
                }
            }

            // Tail shared by all layouts: bank list, installment through :sLcParcela, and type
            // 'CT'. No status condition is added, so titles in any STATUS are returned, and
            // T.STATUS is part of the select.
            sql += " AND T.BANCO IN (" + ListaBancos(request.Banco) +
                                      @")
                      AND (T.DUPLICATA = :sLcParcela
                       OR T.DUPLICATA = :sLcParcela)
                      AND T.TIPO = 'CT' ";


            // strFiltro stays empty on the layout 5 and 3 path, so nothing is added there. On the
            // other path this adds AND ( transaction or payment or NSU CASE ).
            sql = ObterSQlFiltroDTEF(strFiltro, sql);

            return sql;
        }

        /// <summary>
        /// Adds an ELSE only when a CASE is already under way, so the next CASE nests as that
        /// CASE's fallback.
        /// </summary>
        private static string ValidaFiltroCaseDTEF(string sLcFiltroCase)
        {
            if (!string.IsNullOrEmpty(sLcFiltroCase))
            {
                sLcFiltroCase += " else ";
            }

            return sLcFiltroCase;
        }

        /// <summary>
        /// Adds ' or ' only after an existing condition, so the first alternative never starts with
        /// OR.
        /// </summary>
        private static string ValidaDTEF(string strFiltro)
        {
            if (!string.IsNullOrEmpty(strFiltro))
            {
                strFiltro += " or ";
            }

            return strFiltro;
        }

        /// <summary>
        /// The payment ID alternative is joined with "or" to the transaction ID filter when both are set. When a payment ID is set,
        /// the result ends up inside "AND ( ... )" through ObterSQlFiltroDTEF.
        /// </summary>
        private static string ObterSQlTranPayDTEF(string sLcTransaction_ID, string sLcPayment_ID, string strFiltro)
        {
            // The incoming strFiltro is overwritten here, not extended. When both IDs are empty it
            // is returned unchanged.
            if (!string.IsNullOrEmpty(sLcTransaction_ID))
            {
                strFiltro = " T.TRANSACTION_ID = :sLcTransaction_ID ";
            }

            if (!string.IsNullOrEmpty(sLcPayment_ID))
            {
                strFiltro = ValidaDTEF(strFiltro) + " T.PAYMENT_ID = :sLcPayment_ID ";
            }

            return strFiltro;
        }

        /// <summary>
        /// Each argument is trimmed before the check, so values made only of spaces count as
        /// absent.
        /// </summary>
        private static void ValidaRetornaDTEF(string sLcTransaction_ID, string sLcNSULoja, string sLcNSURede, string sLcNumeroAutorizacaoCartao)
        {
            if (string.IsNullOrEmpty(sLcNumeroAutorizacaoCartao.Trim()) &&
                string.IsNullOrEmpty(sLcNSULoja.Trim()) &&
                string.IsNullOrEmpty(sLcNSURede.Trim()) &&
                string.IsNullOrEmpty(sLcTransaction_ID.Trim()))
            {
                throw new BeltaroException(string.Empty);
            }
        }

        /// <summary>
        /// Puts the whole set of alternatives in parentheses, so its ORs cannot escape the ANDs
        /// that come before it.
        /// </summary>
        private static string ObterSQlFiltroDTEF(string strFiltro, string sql)
        {
            if (!string.IsNullOrEmpty(strFiltro))
            {
                sql += " AND (" + strFiltro + ")";
            }

            return sql;
        }

        /// <summary>
        /// Adds the network-only branch. It is taken when NSU_REDE is non-blank, not null and
        /// passes the all-zero guard given as the third argument, and it then yields 'TRUE' or
        /// 'FALSE' from the network match. Any CASE already present gets it as its ELSE.
        /// </summary>
        private static void ObterSQLboLcNSURedeDTEF(bool boLcNSURede, string sLcWhereNSURede, string sLcNSULoja_VerificaZerosCampoBanco, ref string sLcFiltroCase, ref string sLcFiltroCaseEnd)
        {
            if (boLcNSURede)
            {
                if (!string.IsNullOrEmpty(sLcFiltroCase))
                {
                    sLcFiltroCase += " else ";
                }

                sLcFiltroCase +=
                    $@" case when (T.NSU_REDE <> ' ') and (T.NSU_REDE is not null) {sLcNSULoja_VerificaZerosCampoBanco}
                                        then 
                                      case when  ( {sLcWhereNSURede} ) then 'TRUE' else 'FALSE' END ";

                sLcFiltroCaseEnd += " end ";
            }
        }

        /// <summary>
        /// Adds the store-only branch in the same way: a non-blank, non-null T.NSU that passes the
        /// guard leads to 'TRUE' or 'FALSE' from the store match, chained after any earlier CASE
        /// through ELSE.
        /// </summary>
        private static void ObterSQLboLcNSULojaDTEF(bool boLcNSULoja, string sLcWhereNSULoja, string sLcNSULoja_VerificaZerosCampoBanco, ref string sLcFiltroCase, ref string sLcFiltroCaseEnd)
        {
            if (boLcNSULoja)
            {
                if (!string.IsNullOrEmpty(sLcFiltroCase))
                {
                    sLcFiltroCase += " else ";
                }

                sLcFiltroCase +=
                    $@" case when (T.NSU <> ' ') and (T.NSU is not null) {sLcNSULoja_VerificaZerosCampoBanco}
                                      then 
                                      case when ( {sLcWhereNSULoja} ) then 'TRUE' else 'FALSE' END ";

                sLcFiltroCaseEnd += " end ";
            }
        }

        /// <summary>
        /// Sets the all-zero guards for NSU and NSU_REDE in the current dialect. In SQL Server the
        /// zero-stripped value must not start with '0'. '000123' strips to '123' and passes. For
        /// '000', PATINDEX finds nothing and returns 0, and SUBSTRING('000', 0, 3) gives '00', so
        /// that row fails. Elsewhere LTRIM strips every zero, and the empty result counts as null
        /// where the database treats an empty string as null.
        /// </summary>
        private void ObterSqlVerificaZerosDTEF(out string sLcNSULoja_VerificaZerosCampoBanco, out string sLcNSURede_VerificaZerosCampoBanco)
        {
            if (DbContext.IsSqlServer())
            {
                sLcNSULoja_VerificaZerosCampoBanco =
                    @" and (SUBSTRING(SUBSTRING(T.NSU, PATINDEX('%[a-z,1-9]%', T.NSU), LEN(T.NSU)), 1, 1) <> '0') ";
                sLcNSURede_VerificaZerosCampoBanco =
                   @" and (SUBSTRING(SUBSTRING(T.NSU_REDE,PATINDEX('%[a-z,1-9]%',T.NSU_REDE),LEN(T.NSU_REDE)), 1, 1) <> '0') ";
            }
            else
            {
                sLcNSULoja_VerificaZerosCampoBanco = " and (Ltrim(T.NSU,0) is not null) ";
                sLcNSURede_VerificaZerosCampoBanco = " and (Ltrim(T.NSU_REDE,0) is not null) ";
            }
        }

        /// <summary>
        /// Writes the WHEN clauses and closes the CASE with END) = 1, so a row passes when any WHEN
        /// matches. A store NSU longer than 30 characters after trimming, sent with no transaction
        /// ID, is looked up as a transaction ID instead of in T.NSU. Store and network NSUs are
        /// also tried crosswise against NSU and NSU_REDE. Empty values add no WHEN.
        /// </summary>
        private string AddWhenDTEF(string sLcTransaction_ID, string sLcNSULoja, string sLcNSURede, string sLcNumeroAutorizacaoCartao, string sql)
        {
            if (sLcNSULoja.Trim().Length > 30 && string.IsNullOrEmpty(sLcTransaction_ID.Trim()))
            {
                sql += AddWhen("T.TRANSACTION_ID", sLcNSULoja);
            }
            else
            {
                sql += AddWhen("T.NSU", sLcNSULoja) + AddWhen("T.TRANSACTION_ID", sLcTransaction_ID);
            }

            sql += AddWhen("T.NSU_REDE", sLcNSURede) + AddWhen("T.NSU", sLcNSURede) + AddWhen("T.NSU_REDE", sLcNSULoja) + AddWhen("T.NUMERO_AUTORIZACAO_CARTAO", sLcNumeroAutorizacaoCartao) + " END) = 1";
            return sql;
        }

        /// <summary>
        /// Base select for both DTEF paths, with the NSU, network NSU, authorization, transaction
        /// ID and status columns. Only layout 3 narrows the banks to LAYOUT 'D', so every other
        /// layout accepts any bank layout.
        /// </summary>
        private static string ObterSqlDTEF(InicialImportacaoRequest request)
        {
            string sql = @"SELECT T.EMPRESA Empresa,                  
                                   T.REVENDA Revenda,                   
                                   T.TITULO Titulo,                    
                                   T.DUPLICATA Duplicata,                 
                                   T.NUMERO_LOTE_CARTAO NumeroLoteCartao,        
                                   T.CLIENTE Cliente,                   
                                   T.VAL_TITULO ValTitulo,                
                                   T.ORIGEM Origem,                    
                                   T.NSU Nsu,                       
                                   T.NSU_REDE NsuRede,                  
                                   T.NUMERO_AUTORIZACAO_CARTAO NumeroAutorizacaoCartao, 
                                   T.TRANSACTION_ID TransactionId,            
                                   T.DEPARTAMENTO Departamento,              
                                   C.NOME Nome,                      
                                   B.ESTABELECIMENTO Estabelecimento,           
                                   T.BANCO Banco,                     
                                   B.DES_BANCO DesBanco,                 
                                   T.STATUS  Status                    
                            FROM FIN_TITULO T,                
                                 FAT_CLIENTE C,               
                                 FIN_BANCO B  
                            WHERE " + CNPUtils.SQLEmpresaRevendaCNPUtils(request.Filiais, "T.EMPRESA", "T.REVENDA", 2, false, false) + @"
                              AND C.CLIENTE = T.CLIENTE        
                              AND B.EMPRESA = T.EMPRESA        
                              AND B.REVENDA = T.REVENDA        
                              AND B.BANCO  = T.BANCO";

            if (request.Layout == 3)
            {
                sql += " AND B.LAYOUT = 'D'";
            }

            return sql;
        }

        /// <summary>
        /// When the flag is set, returns the network NSU condition, raw or zero-stripped, bound to
        /// :sLcNSURede. Otherwise it returns the value passed in, which the caller sets to an empty
        /// string.
        /// </summary>
        private string ObterSqlDTEFboLcNSURede(bool boLcNSURede, string sLcWhereNSURede)
        {
            if (boLcNSURede)
            {
                if (DbContext.IsSqlServer())
                {
                    sLcWhereNSURede = @"(T.NSU_REDE = :sLcNSURede or 
                                            SUBSTRING(T.NSU_REDE, PATINDEX('%[a-z,1-9]%', T.NSU_REDE), LEN(T.NSU_REDE)) = :sLcNSURede)";
                }
                else
                {
                    sLcWhereNSURede = @"(T.NSU_REDE = :sLcNSURede or 
                                            Ltrim(T.NSU_REDE,0) = :sLcNSURede)";
                }
            }

            return sLcWhereNSURede;
        }

        /// <summary>
        /// Same as the method above for the store NSU, bound to :sLcNSULoja and compared against
        /// T.NSU.
        /// </summary>
        private string ObterSqlDTEFBoLcNSULoja(bool boLcNSULoja, string sLcWhereNSULoja)
        {
            if (boLcNSULoja)
            {
                if (DbContext.IsSqlServer())
                {
                    sLcWhereNSULoja = @"(T.NSU = :sLcNSULoja or 
                                            SUBSTRING(T.NSU,PATINDEX('%[a-z,1-9]%', T.NSU), LEN(T.NSU)) = :sLcNSULoja)";
                }
                else
                {
                    sLcWhereNSULoja = @"(T.NSU = :sLcNSULoja or 
                                            Ltrim(T.NSU,0) = :sLcNSULoja)";
                }
            }

            return sLcWhereNSULoja;
        }

        /// <summary>
        /// Builds one WHEN that yields 1 when the field, with leading zeros stripped, equals the
        /// value. The value is written into the text as a quoted literal with its single quotes
        /// doubled, not bound. Only the stripped form is compared, so a stored '000123' matches
        /// '123' but not '000123'. An empty field or value returns an empty string and adds no
        /// branch.
        /// </summary>
        private string AddWhen(string campo, string valor)
        {
            if (string.IsNullOrEmpty(campo) || string.IsNullOrEmpty(valor))
            {
                return string.Empty;
            }

            string when;
            // The pattern has no anchors, so it only needs one digit somewhere in the value. A
            // value with no digit, including one made only of spaces, throws with code 412. A
            // match slower than 100 ms throws RegexMatchTimeoutException.
            if (Regex.IsMatch(valor, "[0-9]+", RegexOptions.None, TimeSpan.FromMilliseconds(100)))
            {
                var valorSeguro = valor.Replace("'", "''");
                when = DbContext.IsSqlServer()
                    ? $@" WHEN SUBSTRING({campo}, PATINDEX('%[a-z,1-9]%', {campo}), LEN({campo})) = '{valorSeguro}' THEN 1 "
                    : $@" WHEN LTRIM({campo}, 0) = '{valorSeguro}' THEN 1 ";
            }
            else
            {
                throw new BeltaroException("O valor do campo " + campo + " deve ser númerico, mas contém letras " + valor, null, 412);
            }

            return when;
        }

        /// <summary>
        /// Turns a comma-separated bank list into text for an IN clause. Each item is trimmed and
        /// must be digits only, so ' 001, 237 ' becomes '001,237'. Null becomes an empty string,
        /// whose single empty item fails the check, and so does the empty item left by a doubled or
        /// trailing comma. Every failure throws with code 412.
        /// </summary>
        private static string ListaBancos(string banco)
        {
            var codigos = new List<string>();
            foreach (var item in (banco ?? string.Empty).Split(','))
            {
                var codigo = item.Trim();
                if (!Regex.IsMatch(codigo, "^[0-9]+$", RegexOptions.None, TimeSpan.FromMilliseconds(100)))
                {
                    throw new BeltaroException("O código do banco deve ser numérico: " + banco, null, 412);
                }

                codigos.Add(codigo);
            }

            return string.Join(",", codigos);
        }

        /// <summary>
        /// The property names of the anonymous object become the parameter names, so they must
        /// match the placeholders in the text built by MontaSqlObterTitulosDTEF.
        /// </summary>
        public List<ObterTitulosDtef> ObterTitulosDTEF(string sql, string sLcNumeroAutorizacaoCartao, string sLcNSULoja, string sLcNSURede, string sLcTransaction_ID, string sLcPayment_ID, string sLcParcela)
        {
            return DbContext.ObterLista<ObterTitulosDtef>(
                sql,
                new { sLcNumeroAutorizacaoCartao, sLcNSULoja, sLcNSURede, sLcTransaction_ID, sLcPayment_ID, sLcParcela },
                buffered: true);
        }

        /// <summary>
        /// Metodo para localizar titulos de Redecard
        /// </summary>
        public List<ObterTitulosRedecard> ObterTitulosRedecard(string filiais, string layout, string sLcNSU, string sLcParcela, string sLcRV, string banco)
        {
            // Searches card titles from banks with LAYOUT 'R' and returns the bank's fee rate and
            // the title's TAXA_COBRANCA. Layout '35' matches only the NSU, against NSU or
            // NSU_REDE. Any other layout requires RESUMO_VENDA = :sLcRV and adds the NSU and
            // installment conditions only when those values are non-empty. All values are compared
            // as stored, without stripping leading zeros.
            string sql = @"select T.EMPRESA Empresa, 
                                  T.REVENDA Revenda, 
                                  T.TITULO Titulo,
                                  T.DUPLICATA Duplicata, 
                                  T.NUMERO_LOTE_CARTAO NumeroLoteCartao, 
                                  T.CLIENTE Cliente, 
                                  T.VAL_TITULO ValTitulo, 
                                  T.ORIGEM Origem, 
                                  T.DEPARTAMENTO Departamento, 
                                  C.NOME Nome, 
                                  B.TAXA_ADMINISTRADORA TaxaAdministradora, 
                                  B.ESTABELECIMENTO Estabelecimento, 
                                  T.BANCO Banco, 
                                  B.DES_BANCO DesBanco, 
                                  T.TAXA_COBRANCA TaxaCobranca 
                           from FIN_TITULO T, FAT_CLIENTE C, FIN_BANCO B
                           where " + CNPUtils.SQLEmpresaRevendaCNPUtils(filiais, "T.EMPRESA", "T.REVENDA", 2, false, false) + @" and 
                           C.CLIENTE = T.CLIENTE and 
                           B.EMPRESA = T.EMPRESA and 
                           B.REVENDA = T.REVENDA and 
                           B.BANCO  = T.BANCO and 
                           B.LAYOUT = 'R'";

            if (layout == "35")
            {
                sql +=
                    @" and T.BANCO IN (" + ListaBancos(banco) + @")
                          and T.TIPO = 'CT' 
                          and T.STATUS = 'EM'
                          and (T.NSU = :sLcNSU 
                          or T.NSU_REDE = :sLcNSU)";
            }
            else
            {
                sql +=
                    @" and T.BANCO IN (" + ListaBancos(banco) + @")
                          and T.TIPO = 'CT' 
                          and T.STATUS = 'EM'
                          and T.RESUMO_VENDA = :sLcRV";

                // An empty NSU leaves this condition out, so every title of the sales summary is
                // returned.
                if (!String.IsNullOrEmpty(sLcNSU))
                {
                    sql +=
                        @" and (T.NSU = :sLcNSU 
                                   or T.NSU_REDE = :sLcNSU)";
                }


                // An empty installment is left out in the same way.
                if (!String.IsNullOrEmpty(sLcParcela))
                {
                    sql +=
                        @" and (T.DUPLICATA = :sLcParcela 
                                   or T.DUPLICATA = :sLcParcela)";
                }
            }

            // Bank codes are already in the text. The bound values cover :sLcRV, plus :sLcNSU and
            // :sLcParcela when those conditions were added.
            return DbContext.ObterLista<ObterTitulosRedecard>(sql, new { sLcNSU, sLcRV, sLcParcela, banco }, buffered: true);
        }

        /// <summary>
        /// Metodo para atualizar RESUMO_VENDA na tabela FIN_TITULO
        /// </summary>
        public bool UpdateResumoVenda(int empresa, int revenda, string sLcRV, string duplicata, int cliente, long titulo, string filiais = null)
        {
            // Sets RESUMO_VENDA on the card title matched by title, installment and customer. When
            // filiais is given, the scope fragment limits company and branch, and the empresa and
            // revenda arguments play no part in the filter. Otherwise they are bound as :Empresa
            // and :Revenda. Returns true when at least one row changed.
            string sql = @"update fin_titulo
                           set RESUMO_VENDA = :sLcRV";

            if (filiais != null)
            {
                sql += " where " + CNPUtils.SQLEmpresaRevendaCNPUtils(filiais, "EMPRESA", "REVENDA", 2, false, false) + " ";
            }
            else
            {
                sql += @" where empresa = :Empresa
                            and revenda = :Revenda ";
            }

            // Both WHERE forms above end in a space, so this 'and' stays a separate word.
            sql += @"and titulo = :Titulo
                     and duplicata = :Duplicata
                     and cliente = :Cliente
                     and tipo = 'CT'";


            return DbContext.ExecuteCommand(sql, new { Empresa = empresa, Revenda = revenda, sLcRV, Titulo = titulo, Duplicata = duplicata, Cliente = cliente }) > 0;
        }

        /// <summary>
        /// Same select as the layout-'R' search above, filtered only by bank list, type 'CT',
        /// status 'EM' and an NSU equal to NSU or NSU_REDE as stored. No sales summary or
        /// installment is used.
        /// </summary>
        public List<ObterTitulosRedecard> ObterTitulosRedecardDebito(string filiais, string sLcNSU, string banco)
        {
            string sql = @"select T.EMPRESA Empresa, 
                                  T.REVENDA Revenda, 
                                  T.TITULO Titulo,
                                  T.DUPLICATA Duplicata, 
                                  T.NUMERO_LOTE_CARTAO NumeroLoteCartao, 
                                  T.CLIENTE Cliente, 
                                  T.VAL_TITULO ValTitulo, 
                                  T.ORIGEM Origem, 
                                  T.DEPARTAMENTO Departamento, 
                                  C.NOME Nome, 
                                  B.TAXA_ADMINISTRADORA TaxaAdministradora, 
                                  B.ESTABELECIMENTO Estabelecimento, 
                                  T.BANCO Banco, 
                                  B.DES_BANCO DesBanco, 
                                  T.TAXA_COBRANCA TaxaCobranca 
                           from FIN_TITULO T, FAT_CLIENTE C, FIN_BANCO B
                           where " + CNPUtils.SQLEmpresaRevendaCNPUtils(filiais, "T.EMPRESA", "T.REVENDA", 2, false, false) + @" and 
                           C.CLIENTE = T.CLIENTE and 
                           B.EMPRESA = T.EMPRESA and 
                           B.REVENDA = T.REVENDA and 
                           B.BANCO  = T.BANCO and 
                           B.LAYOUT = 'R'";

            sql +=
                    @" and T.BANCO IN (" + ListaBancos(banco) + @")
                          and T.TIPO = 'CT' 
                          and T.STATUS = 'EM'
                          and (T.NSU = :sLcNSU 
                          or T.NSU_REDE = :sLcNSU)";

            return DbContext.ObterLista<ObterTitulosRedecard>(sql, new { banco, sLcNSU }, buffered: true);
        }

        /// <summary>
        /// Builds the title search for banks with LAYOUT 'P'. The method below runs the text and
        /// binds :sLcPaymentID_PIX, :sLcNumeroAutorizacaoCartao, :sLcNSUHostTransacao and
        /// :sLcParcela. The match group replaces $FiltroNsu and is chosen from which arguments are
        /// present. No status condition applies.
        /// </summary>
        public string MontaSqlObterTitulosBeltaroPay(string sLcPIX, string sLcPaymentID_PIX, string sLcNumeroAutorizacaoCartao, string sLcNSUHostTransacao, string filiais, string banco)
        {
            string sql1 = @"select T.EMPRESA Empresa, 
                                   T.REVENDA Revenda, 
                                   T.TITULO Titulo,
                                   T.DUPLICATA Duplicata, 
                                   T.NUMERO_LOTE_CARTAO NumeroLoteCartao, 
                                   T.CLIENTE Cliente, 
                                   T.VAL_TITULO ValTitulo, 
                                   T.ORIGEM Origem, 
                                   T.NSU Nsu, 
                                   T.NSU_REDE NsuRede, 
                                   T.NUMERO_AUTORIZACAO_CARTAO NumeroAutorizacaoCartao,
                                   T.DEPARTAMENTO Departamento, 
                                   C.NOME Nome, 
                                   B.ESTABELECIMENTO Estabelecimento, 
                                   T.BANCO Banco, 
                                   B.DES_BANCO DesBanco, 
                                   T.STATUS Status 
                            from FIN_TITULO T, FAT_CLIENTE C, FIN_BANCO B
                            where " + CNPUtils.SQLEmpresaRevendaCNPUtils(filiais, "T.EMPRESA", "T.REVENDA", 2, false, false) + @" and 
                                  C.CLIENTE = T.CLIENTE and 
                                  B.EMPRESA = T.EMPRESA and 
                                  B.REVENDA = T.REVENDA and 
                                  B.BANCO  = T.BANCO and 
                                  B.LAYOUT = 'P'";

            string sql2 = sql1 + $" and T.BANCO IN ({ListaBancos(banco)}) " +
                      @" and (T.DUPLICATA = :sLcParcela or 
                           T.DUPLICATA = :sLcParcela )
                      and T.TIPO = 'CT'
                      and ( $FiltroNsu )";

            // Starts empty; each step below either sets this value or extends it.
            string filtroNsu = string.Empty;

            // With both a PIX value and a payment ID, the title must carry that payment ID with
            // method 'PIX', and the authorization number is not used.
            if (!string.IsNullOrEmpty(sLcPIX) && !string.IsNullOrEmpty(sLcPaymentID_PIX))
            {
                filtroNsu += "( T.PAYMENT_ID = :sLcPaymentID_PIX AND T.PAYMENT_METHOD = 'PIX' )";
            }
            else if (!string.IsNullOrEmpty(sLcNumeroAutorizacaoCartao))
            {
                // Otherwise the authorization number matches raw or zero-stripped; for example, a
                // stored '000456' matches '456'.
                if (DbContext.IsSqlServer())
                {
                    filtroNsu = @" (T.NUMERO_AUTORIZACAO_CARTAO = :sLcNumeroAutorizacaoCartao or 
                                  SUBSTRING(T.NUMERO_AUTORIZACAO_CARTAO,
                                            PATINDEX('%[a-z,1-9]%',
                                            T.NUMERO_AUTORIZACAO_CARTAO),
                                            LEN(T.NUMERO_AUTORIZACAO_CARTAO)) = :sLcNumeroAutorizacaoCartao)";
                }
                else
                {
                    filtroNsu = @" (T.NUMERO_AUTORIZACAO_CARTAO = :sLcNumeroAutorizacaoCartao or 
                                  Ltrim(T.NUMERO_AUTORIZACAO_CARTAO,0) = :sLcNumeroAutorizacaoCartao)";
                }
            }

            // The host NSU becomes an OR alternative only when a PIX value is present and the host
            // NSU is neither empty nor '0'. It matches NSU or NSU_REDE, raw or zero-stripped.
            if (!String.IsNullOrEmpty(sLcNSUHostTransacao) && sLcNSUHostTransacao != "0" && !String.IsNullOrEmpty(sLcPIX))
            {
                if (!String.IsNullOrEmpty(filtroNsu))
                {
                    filtroNsu += " or ";
                }

                if (DbContext.IsSqlServer())
                {
                    filtroNsu += @" (T.NSU = :sLcNSUHostTransacao or 
                                   SUBSTRING(T.NSU,
                                             PATINDEX('%[a-z,1-9]%',T.NSU),LEN(T.NSU)) = :sLcNSUHostTransacao or 
                                             T.NSU_REDE = :sLcNSUHostTransacao or 
                                             SUBSTRING(T.NSU_REDE,
                                                       PATINDEX('%[a-z,1-9]%',T.NSU_REDE),LEN(T.NSU_REDE)) = :sLcNSUHostTransacao )";
                }
                else
                {
                    filtroNsu += @" (T.NSU = :sLcNSUHostTransacao or 
                                   Ltrim(T.NSU,0) = :sLcNSUHostTransacao or 
                                   T.NSU_REDE = :sLcNSUHostTransacao or 
                                   Ltrim(T.NSU_REDE,0) = :sLcNSUHostTransacao ) ";
                }
            }

            // When no condition was built, for example with no PIX value and no authorization
            // number, '1 = 0' keeps the SQL valid and returns no rows instead of leaving '( )' in
            // the text.
            return sql2.Replace("$FiltroNsu", string.IsNullOrEmpty(filtroNsu) ? "1 = 0" : filtroNsu);
        }

        /// <summary>
        /// Runs text from MontaSqlObterTitulosBeltaroPay. The parameter names must match the
        /// placeholders it emits.
        /// </summary>
        public List<ObterTitulosBeltaroPay> ObterTitulosBeltaroPays(string sql, string sLcPaymentID_PIX, string sLcNumeroAutorizacaoCartao, string sLcNSUHostTransacao, string sLcParcela)
        {
            // sLcPIX is not among the bound values. It only decides which conditions the builder
            // writes into the text.
            return DbContext.ObterLista<ObterTitulosBeltaroPay>(
                sql,
                new { sLcPaymentID_PIX, sLcNumeroAutorizacaoCartao, sLcNSUHostTransacao, sLcParcela },
                buffered: true);
        }
        #endregion
    }
}
