/*
 * Builds SQL text for VEP parts-sales queries and runs one client search.
 * ObterSQLUltimaNotaCliente and ObterSQLReciencia leave :Empresa and :Revenda for the caller to
 * bind, while ObterSQLDiasSemContato writes them into the text. Client, vendor and date values are
 * written in as literals, with dates formatted by CNPUtils.DataPSql in the dialect from
 * BancoDeDados. ObterClassificacaoCliente labels a client from a brand class or from an average
 * compared with volume thresholds. PesquisaClienteAtendimentoVep assembles up to three FAT_CLIENTE
 * selects, joins them with UNION when person tables are needed, and executes the result.
 */
using MelveLin.Infra.Modulos;
using MelveLin.Pecas.Modulos;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Models.VEP;
using MelveLin.ExceptionManager;
using MelveLin.CRM.Modulo;

namespace MelveLin.Application.VEP.Modulo
{
    public class VendaExternaPecasModulo : BaseModulo
    {
        public string BancoDeDados => !DbContext.IsSqlServer() ? "ORACLE" : "SQLSERVER";

        /// <summary>
        /// The outer query reads invoice headers joined to items, attendance and vendor. It keeps
        /// only rows whose FATOPERACAO equals the subquery's maximum for the same client, that is,
        /// the client's highest qualifying operation. SqlAndSub lands inside that subquery and
        /// sqlAnd in the outer where; both are appended raw and need their own leading and.
        /// </summary>
        public string ObterSQLUltimaNotaCliente(int codigoCliente, string SqlAndSub = "", string sqlAnd = "", string resultado = "", DateTime? dataReferencia = null,
            int statusCliente = 5, bool sqlGroupBy = true, bool tabelaAgregada = false, bool obterRetroativos = false)
        {
            string strSql = "";

            // Only the select list depends on resultado; the else has no braces, so the from
            // clause and joins below are appended in both cases.
            if (!string.IsNullOrEmpty(resultado))
                strSql += " SELECT " + resultado;
            else
                strSql += @" select FMC.CLIENTE as Cliente, MAX(FMC.DTA_ENTRADA_SAIDA) as DataUltimaNota ,(FMC.TOT_NOTA_FISCAL - coalesce(FMC.VALDESCONTO,0)) as TOT_NOTA_FISCAL ,FV.NOME as NomeCliente";

                strSql += @" from FAT_MOVIMENTO_CAPA FMC ";

                // The FC alias exists only with tabelaAgregada. obterRetroativos refers to
                // FC.CLIENTE only when the alias exists.
                if (tabelaAgregada)
                    strSql += " inner join (Select CLIENTE , NOME from FAT_CLIENTE ) FC on (FC.CLIENTE = FMC.CLIENTE)";

                strSql += @" inner join FAT_MOVIMENTO_ITEM FMI on (FMI.EMPRESA = FMC.EMPRESA and FMI.REVENDA = FMC.REVENDA and FMI.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL
                       and FMI.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO and FMI.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL and FMI.CONTADOR = FMC.CONTADOR
                       and FMI.EMPRESA = :Empresa and FMI.REVENDA = :Revenda) inner join OFI_ATENDIMENTO OA on (OA.EMPRESA = FMC.EMPRESA and OA.REVENDA = FMC.REVENDA
                       and OA.CONTATO = FMC.CONTATO ) inner join FAT_VENDEDOR FV on (FV.EMPRESA = OA.EMPRESA and FV.REVENDA = OA.REVENDA and FV.VENDEDOR = OA.VENDEDOR)
                       where FMC.EMPRESA = :Empresa and FMC.REVENDA = :Revenda ";

            // A positive client code is written in as a literal; without one, the outer query is
            // not limited by client at this point.
            if (codigoCliente > 0)
                strSql += $" and FMC.CLIENTE = {codigoCliente}";
            else if (obterRetroativos && tabelaAgregada)
                strSql += @" and FMC.CLIENTE =  FC.CLIENTE ";

            if (!string.IsNullOrEmpty(sqlAnd))
                strSql += sqlAnd;

            // The subquery takes the highest FATOPERACAO among finalized ('F') invoices of
            // transaction type 'S' and subtype 'N' from departments identified 'B' or 'T'.
            strSql += @" and FMC.FATOPERACAO = (select max(FATOPERACAO) from FAT_MOVIMENTO_CAPA FC1 inner join FAT_MOVIMENTO_ITEM FM1 on (FC1.EMPRESA = FM1.EMPRESA
                       and FC1.REVENDA = FM1.REVENDA and FC1.NUMERO_NOTA_FISCAL = FM1.NUMERO_NOTA_FISCAL and FC1.TIPO_TRANSACAO = FM1.TIPO_TRANSACAO
                       and FC1.SERIE_NOTA_FISCAL = FM1.SERIE_NOTA_FISCAL and FC1.CONTADOR = FM1.CONTADOR and FC1.EMPRESA = :Empresa and FC1.REVENDA = :Revenda and FC1.STATUS = 'F')
                       inner join OFI_ATENDIMENTO OA1 on (OA1.EMPRESA = FC1.EMPRESA and OA1.REVENDA = FC1.REVENDA and OA1.CONTATO = FC1.CONTATO )
                       inner join FAT_VENDEDOR FV1 on (FV1.EMPRESA = OA1.EMPRESA and FV1.REVENDA = OA1.REVENDA and FV1.VENDEDOR = OA1.VENDEDOR)
                       inner join FAT_TIPO_TRANSACAO FT on (FT.TIPO_TRANSACAO = FC1.TIPO_TRANSACAO) inner join GER_DEPARTAMENTO GD on (GD.EMPRESA = FC1.EMPRESA
                       and GD.REVENDA = FC1.REVENDA and GD.DEPARTAMENTO = FC1.DEPARTAMENTO) where GD.IDENTIFICACAO IN ('B', 'T') and  FC1.EMPRESA = :Empresa
                       and  FC1.REVENDA = :Revenda and  FC1.STATUS = 'F' and FT.TIPO = 'S' and FT.SUBTIPO_TRANSACAO = 'N'";

            // Ties the subquery to a client: a literal code, the FC alias, or else the outer row's
            // own client, so without a code each client is matched to its own maximum.
            if (codigoCliente > 0)
                strSql += $" and FC1.CLIENTE = {codigoCliente}";
            else if (tabelaAgregada)
                strSql += " and FC1.CLIENTE =  FC.CLIENTE ";
            else
                strSql += " and FC1.CLIENTE =  FMC.CLIENTE ";

            // Strict less-than: with dataReferencia set, only invoices dated before it compete for
            // the maximum, giving the last invoice prior to that date.
            if (dataReferencia.HasValue)
                strSql += " and FC1.DTA_ENTRADA_SAIDA < " + CNPUtils.DataPSql(dataReferencia.Value, BancoDeDados) + " ";

            if (!string.IsNullOrEmpty(SqlAndSub))
                strSql += SqlAndSub;

            // Closes the subquery opened by the FATOPERACAO condition; SqlAndSub must be added
            // before it.
            strSql += @" )";

            // The grouping columns match the default select list, which mixes MAX with the total,
            // discount and vendor name.
            if (sqlGroupBy)
                strSql += @" group by FMC.CLIENTE, FMC.TOT_NOTA_FISCAL, coalesce(FMC.VALDESCONTO,0), FV.NOME";

            return strSql;
        }

        /// <summary>
        /// Selects finalized sale invoices (type 'S', subtype 'N') from 'B'/'T' departments whose
        /// date compares to today minus dias with the operator from ObterIgualdade. Example: dias
        /// 30 with possibilidade 1 gives DTA_ENTRADA_SAIDA &lt; the date 30 days ago, so invoices
        /// older than 30 days; possibilidade 3 gives the newer ones.
        /// </summary>
        public string ObterSQLReciencia(int codigoVendedor, string sqlAnd, string resultado, int dias, int possibilidade)
        {
            string sqlComplemento = $@" Select {resultado} from FAT_MOVIMENTO_CAPA FMC inner join FAT_TIPO_TRANSACAO FTT on (FMC.TIPO_TRANSACAO = FTT.TIPO_TRANSACAO)
                          left join FAT_CLIENTE_VENDEDOR FCV on (FCV.EMPRESA = FMC.EMPRESA and FCV.REVENDA = FMC.REVENDA and FCV.CLIENTE = FMC.CLIENTE)
                          inner join GER_DEPARTAMENTO GD on (GD.EMPRESA = FMC.EMPRESA and GD.REVENDA = FMC.REVENDA and GD.DEPARTAMENTO = FMC.DEPARTAMENTO )
                          where FMC.EMPRESA = :Empresa and FMC.REVENDA = :Revenda {sqlAnd} and FTT.TIPO = 'S' and FTT.SUBTIPO_TRANSACAO = 'N'
                          and FMC.STATUS = 'F' and FMC.DTA_ENTRADA_SAIDA {ObterIgualdade(possibilidade)} {CNPUtils.DataPSql(DateTime.Now.AddDays(-dias), BancoDeDados)} and GD.IDENTIFICACAO in ('B','T')";

            // -1 means any vendor; 0 or more filters on the left-joined FAT_CLIENTE_VENDEDOR,
            // which drops invoices of clients without a matching vendor row.
            if (codigoVendedor > -1)
                sqlComplemento += $" and FCV.VENDEDOR = {codigoVendedor}";

            return sqlComplemento;
        }

        private string ObterIgualdade(int possibilidade)
        {
            switch (possibilidade)
            {
                case 1:
                    return " < ";
                case 2:
                    return " = ";
                case 3:
                    return " > ";
                default:
                    return " ";
            }
        }

        /// <summary>
        /// With encerrarPropostaRennotia "S" and an RENNOTIA class given, the brand class decides ('0' top,
        /// '1' active, others low). Otherwise the average is compared with the thresholds, highest
        /// first.
        /// </summary>
        public string ObterClassificacaoCliente(VolumeClienteVEP volumeClienteVEP, decimal? media, string encerrarPropostaRennotia, char? classificacaoRennotia = null)
        {
            if (encerrarPropostaRennotia == "S" && classificacaoRennotia != null)
            {
                if (classificacaoRennotia == '0')
                    return "Top Clientes";

                if (classificacaoRennotia == '1')
                    return "Clientes ativos";

                return "Clientes de baixa atividade";
            }

            // A null media makes both comparisons false and yields Cliente 3. Example: with
            // ValorCliente1 1000 and ValorCliente2 500, a media of 700 fails the first test and
            // passes the second, giving Cliente 2; a media of exactly 1000 gives Cliente 1.
            if (media >= volumeClienteVEP.ValorCliente1)
                return "Cliente 1";

            if (media >= volumeClienteVEP.ValorCliente2)
                return "Cliente 2";

            return "Cliente 3";
        }


        /// <summary>
        /// Counts days since the latest providence per client, over contacts of origin 'P' whose
        /// client has a FAT_CLIENTE_VENDEDOR row with CARTEIRA_VEP = 'S'. sintetico returns only
        /// the day count; otherwise the query also returns the latest providence date and the
        /// client.
        /// </summary>
        public string ObterSQLDiasSemContato(int empresa, int revenda, bool sintetico, int vendedor, string pAnd)
        {
            string sql;
            if (sintetico)
            {
                // Oracle subtracts dates directly, and the to_char/to_date round trip drops the
                // time of day from the last providence; SQL Server counts day boundaries with
                // DATEDIFF.
                if (DbContext.IsOracle())
                    sql = $" SELECT {CNPUtils.DataPSql(DateTime.Now, "ORACLE")} - to_date(to_char(max(CP.DTA_PROVIDENCIA), 'DD/MM/YYYY'), 'DD/MM/YYYY') ";
                else
                    sql = $" SELECT (DATEDIFF(day,max (CP.DTA_PROVIDENCIA), {CNPUtils.DataPSql(DateTime.Now, "SQLSERVER")} )) ";
            }
            else
            {
                if (DbContext.IsOracle())
                    sql = $" select max (CP.DTA_PROVIDENCIA) DtaProvidencia, CC.CLIENTE Cliente, {CNPUtils.DataPSql(DateTime.Now, "ORACLE")} - to_date(to_char(max(CP.DTA_PROVIDENCIA), 'DD/MM/YYYY'), 'DD/MM/YYYY') Dias ";
                else
                    sql = $" select max (CP.DTA_PROVIDENCIA) DtaProvidencia, CC.CLIENTE Cliente, (DATEDIFF(day,max (CP.DTA_PROVIDENCIA), {CNPUtils.DataPSql(DateTime.Now, "SQLSERVER")} )) Dias ";
            }

            sql += $@" from CAC_CONTATO CC
                        INNER JOIN CAC_PROVIDENCIA CP ON (CC.EMPRESA = CP.EMPRESA
                        AND CC.REVENDA = CP.REVENDA
                        AND CC.CONTATO = CP.CONTATO)
                        INNER JOIN FAT_CLIENTE_VENDEDOR FCV ON (FCV.EMPRESA = CC.EMPRESA
                        AND FCV.REVENDA = CC.REVENDA
                        AND FCV.CLIENTE = CC.CLIENTE)
                        WHERE CC.EMPRESA = {empresa}
                        AND  CC.REVENDA = {revenda}
                        AND CC.ORIGEM = 'P'
                        AND FCV.CARTEIRA_VEP = 'S'";

            if (vendedor > -1)
                sql += $"AND FCV.VENDEDOR = {vendedor} ";

            // pAnd is appended raw before the grouping and needs its own leading AND.
            if (!string.IsNullOrEmpty(pAnd))
                sql += pAnd;

            // Both forms group by client: the detailed form also mixes max() with CC.CLIENTE.
            sql += $" group by CC.CLIENTE";

            return sql;
        }

        /// <summary>
        /// Searches FAT_CLIENTE by any mix of name, document, client code, e-mail, phone or contact
        /// and returns rows sorted by name. It rewrites fields of filtro (name, contact, document)
        /// before binding it, so the caller's object is changed.
        /// </summary>
        public List<ResultPesquisaCliente> PesquisaClienteAtendimentoVep(PesquisaClienteFiltro filtro)
        {
            // verifica se informou pelo menos o nome ou cpf/cnpj
            if (string.IsNullOrEmpty(filtro.Nome) && string.IsNullOrEmpty(filtro.CpfCnpj) && string.IsNullOrEmpty(filtro.CodigoCliente?.ToString()) && string.IsNullOrEmpty(filtro.Email)
                && string.IsNullOrEmpty(filtro.Telefone) && string.IsNullOrEmpty(filtro.Contato?.ToString()))
            {
                throw new BeltaroException("Para realizar a pesquisa, preencha um dos campos disponíveis.");
            }

            string WhereResult = "";
            string WhereResultPFIsoladoCpf = "";
            string WhereResultPFIsoladoCnpj = "";
            string WhereResultTelefone = "";
            string WhereResultPJIsoladoTelefone = "";
            string WhereResultPFIsoladoTelefone = "";
            string strFromPF = "";
            string strFromPJ = "";

            // Replaces the contact number with the client returned for it, so :Contato below is
            // compared with CC.CLIENTE.
            if (filtro.Contato != null)
                filtro.Contato = new CacContatoModulo().ObterCliente(filtro.Empresa, filtro.Revenda, filtro.Contato.Value);

            // nome
            if (!string.IsNullOrEmpty(filtro.Nome))
            {
                // The trailing % makes the name a prefix match; the e-mail gets no wildcard and is
                // matched as typed.
                filtro.Nome = filtro.Nome + '%';
                WhereResult += " AND CC.NOME like :Nome";
            }
            if (filtro.Contato != null)
                WhereResult += $" AND CC.CLIENTE = :Contato";
            if (filtro.CodigoCliente != null)
                WhereResult += $" AND CC.CLIENTE = :CodigoCliente";

            // email
            if (!string.IsNullOrEmpty(filtro.Email))
            {
                WhereResult += @" AND (CC.E_MAIL_CASA like :Email
                               OR CC.E_MAIL_TRABALHO like :Email)";
            }

            // telefone
            if (!string.IsNullOrEmpty(filtro.Telefone))
            {
                // The phone goes to TELEFONE, CELULAR or FAX in the base select, and to one column
                // each in the PJ and PF selects.
                WhereResultTelefone += @" AND (CC.TELEFONE = :Telefone
                               OR CC.CELULAR = :Telefone
                               OR CC.FAX = :Telefone)";

                WhereResultPJIsoladoTelefone += $@" AND FPJ.TELEFONE_LOCADOR = :Telefone";

                WhereResultPFIsoladoTelefone += $@" AND FPI.TELEFONE_COMERCIAL = :Telefone";
            }

            // cnpj
            if (!string.IsNullOrEmpty(filtro.CpfCnpj))
            {
                filtro.Cnpj = filtro.CpfCnpj + '%';
                WhereResultPFIsoladoCnpj += $" AND FPJ.CGC like :Cnpj";
                // cpf
                if (filtro.CpfCnpj.Length < 11) // nao maior pois pode ter usuarios antigos que colocaram cpf completo no cnpj
                {
                    // Example: an 8-character input becomes an 8-character prefix with %, while a
                    // 14-character input is cut to its first 11 characters and must equal FPI.CPF
                    // exactly.
                    filtro.CpfCnpj = filtro.CpfCnpj + '%';
                    WhereResultPFIsoladoCpf += " AND FPI.CPF like :CpfCnpj";
                }
                else
                {
                    filtro.CpfCnpj = filtro.CpfCnpj.Substring(0, 11); //Utiliza os primeiros 11 dígitos, sem verificador.
                    WhereResultPFIsoladoCpf += " AND FPI.CPF = :CpfCnpj";
                }
            }

            //verifica se precisa da tabela de pessoa fisica
            if (!string.IsNullOrEmpty(filtro.CpfCnpj) || !string.IsNullOrEmpty(filtro.Telefone))
            {
                // Both person tables are joined whenever a document or a phone is given, since the
                // phone also has PF and PJ columns.
                strFromPF = $" inner join FAT_PESSOA_FISICA FPI on (CC.CLIENTE = FPI.CLIENTE) ";
                strFromPJ = $" inner join FAT_PESSOA_JURIDICA FPJ on (CC.CLIENTE = FPJ.CLIENTE) ";
            }

            // select default
            string strSql = @"SELECT CC.CLIENTE Cliente,
                                       CC.NOME Nome,
                                       CC.MUNICIPIO_ENTREGA MunicipioEntrega,
                                       CC.UF_ENTREGA UfEntrega,
                                       CC.SITUACAO_CREDITO SituacaoCredito,
                                       CC.SITUACAO_IRREGULAR SituacaoIrregular,
                                       CC.BLOQUEIO_CREDITO BloqueioCredito,
                                       CC.CLIENTE_VIP ClienteVip,
                                       CC.GRUPO_CLIENTE GrupoCliente,
                                       CC.TIPO_DEPENDENTE TipoDependente,
                                       CC.TIPOCLI TipoCliente
                                FROM FAT_CLIENTE CC";

            // All three selects share the name, code, contact and e-mail conditions; they differ
            // in the join and in the phone and document tests.
            string WhereResultadoSubSelect = $@"{strSql}
                                WHERE 1 = 1
                                {WhereResult}
                                {WhereResultTelefone}";

            string WhereResultadoSubSelectPFIsolado = $@"{strSql}
                                {strFromPF}
                                WHERE 1 = 1
                                {WhereResult}
                                {WhereResultPFIsoladoTelefone}
                                {WhereResultPFIsoladoCpf}";

            string WhereResultadoSubSelectPJIsolado = $@"{strSql}
                                {strFromPJ}
                                WHERE 1 = 1
                                {WhereResult}
                                {WhereResultPJIsoladoTelefone}
                                {WhereResultPFIsoladoCnpj}";

            string strSqlGeral = "";

            // The base select carries no document test, so it joins the union only when a phone is
            // given; with a document alone, clients are found only through FAT_PESSOA_FISICA or
            // FAT_PESSOA_JURIDICA. UNION merges clients found by several selects, and ORDER BY 2
            // sorts by Nome.
            if (!string.IsNullOrEmpty(strFromPF))
            {
                if (!string.IsNullOrEmpty(filtro.Telefone))
                    strSqlGeral = $"{WhereResultadoSubSelect} UNION ";

                strSqlGeral = strSqlGeral + $" {WhereResultadoSubSelectPFIsolado} UNION {WhereResultadoSubSelectPJIsolado} ORDER BY 2";
            }
            else
            {
                strSqlGeral = $"{WhereResultadoSubSelect} ORDER BY 2";
            }

            // filtro is the parameter object, so the wildcarded Nome, Cnpj and CpfCnpj and the
            // translated Contato are what get bound.
            return DbContext.ObterLista<ResultPesquisaCliente>(strSqlGeral, filtro, usaFilaExecucao: true);
        }
    }
}
