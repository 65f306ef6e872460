/*
 * Records, in a manufacturer-specific XML control table, which kinds of content a stored invoice
 * carries. GravaNotaFiscalMontadora first maps the brand to a table prefix kept in
 * TabelaMontadora. It then runs the vehicle, parts and services checks in that order, with the
 * same invoice keys and optional transaction. Each check reads the invoice header joined to its
 * lines of one kind and, when it finds a match, inserts one row whose ID is the table's highest ID
 * plus one, so one invoice can yield up to three rows. The prefix must be set before any check
 * runs, because each one interpolates it into its SQL.
 */
using System;
using System.Data;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Fabrica.Ralretor;
using MelveLin.Infra.Modulos;

namespace MelveLin.Application.NotaFiscal
{
    public class FatImportarNotaFiscalMontadora : BaseModulo
    {
        /// <summary>
        /// Table prefix read by every insert. It is per-instance state, null until set and
        /// overwritten by each GravaNotaFiscalMontadora call before the checks run.
        /// </summary>
        private string TabelaMontadora { get; set; }

        /// <summary>
        /// Grava informações de XML em tabela de montadora com base na marca da empresa informada.
        /// </summary>
        /// <param name="empresa">Empresa</param>
        /// <param name="revenda">Revenda</param>
        /// <param name="marca">Marca</param>
        /// <param name="capaNotaFiscal">Capa da nota fiscal</param>
        /// <param name="transaction">Transação com o banco</param>
        public void GravaNotaFiscalMontadora(int empresa, int revenda, string marca, FatMovimentoCapaDadosModel capaNotaFiscal, IDbTransaction transaction = null)
        {
            // Must come first: an unknown brand throws here before any query or insert, and the
            // three checks below need the prefix it sets.
            DefineTabelaMontadora(marca);
            // The (int) cast narrows NumeroNotaFiscal to the int that the queries bind; the same
            // header values go to all three checks, so they all read the same invoice.
            NFVeiculos(empresa, revenda, (int)capaNotaFiscal.NumeroNotaFiscal, capaNotaFiscal.SerieNotaFiscal, capaNotaFiscal.TipoTransacao, capaNotaFiscal.Contador, transaction);
            NFPecas(empresa, revenda, (int)capaNotaFiscal.NumeroNotaFiscal, capaNotaFiscal.SerieNotaFiscal, capaNotaFiscal.TipoTransacao, capaNotaFiscal.Contador, transaction);
            NFServicos(empresa, revenda, (int)capaNotaFiscal.NumeroNotaFiscal, capaNotaFiscal.SerieNotaFiscal, capaNotaFiscal.TipoTransacao, capaNotaFiscal.Contador, transaction);
        }

        private void DefineTabelaMontadora(string marca)
        {
			// Matching ignores case, so "ralretor" and "Ralretor" both map to FIA. A null brand throws
			// NullReferenceException rather than the ArgumentException below.
			switch (marca.ToUpper())
            {
				case "RALRETOR":
				case "PEUG":
				case "CITR":
					TabelaMontadora = "FIA"; break;
				case "JEEP":
				case "CHRY":
					TabelaMontadora = "CHR"; break;
                // The exception message repeats the brand as received, not the upper-cased form.
                default:
                    throw new ArgumentException("Marca não parametrizada para a empresa: " + marca);
            }
        }

        /// <summary>
        /// Writes at most one vehicle row per call, with TIPO_NOTA "V".
        /// </summary>
        private void NFVeiculos(
            int iPfEmp,
            int iPfRev,
            int iPfNroNF,
            string sPfSerieNF,
            string sPfTpTransacao,
            int iPfCont, IDbTransaction transaction = null)
        {
            // Matches vehicle lines of the invoice whose header status is not 'A', and only for
            // transaction types with TIPO 'S' and subtype 'N' or TIPO 'E' and subtype 'D'; it
            // returns the header status and the vehicle's NOVO_USADO value.
            string sql = @"SELECT FMC.STATUS, VV.NOVO_USADO FROM FAT_MOVIMENTO_CAPA FMC INNER JOIN FAT_MOVIMENTO_VEICULO FMV ON (FMC.EMPRESA = FMV.EMPRESA AND FMC.REVENDA = FMV.REVENDA AND FMC.NUMERO_NOTA_FISCAL = FMV.NUMERO_NOTA_FISCAL AND FMC.SERIE_NOTA_FISCAL = FMV.SERIE_NOTA_FISCAL AND FMC.TIPO_TRANSACAO = FMV.TIPO_TRANSACAO AND FMC.CONTADOR = FMV.CONTADOR) INNER JOIN FAT_TIPO_TRANSACAO FTT ON (FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO) INNER JOIN VEI_VEICULO VV ON (VV.EMPRESA = FMV.EMPRESA AND VV.VEICULO = FMV.VEICULO) WHERE FMC.EMPRESA = :Empresa AND FMC.REVENDA = :Revenda AND FMC.NUMERO_NOTA_FISCAL = :NumeroNF AND FMC.SERIE_NOTA_FISCAL  = :SerieNF AND FMC.TIPO_TRANSACAO = :TipoTransacao AND FMC.CONTADOR = :Contador AND FMC.STATUS <> 'A' AND ((FTT.TIPO = 'S' AND FTT.SUBTIPO_TRANSACAO = 'N') OR  (FTT.TIPO = 'E' AND FTT.SUBTIPO_TRANSACAO = 'D'))";

            VerificaNFFiaVeiculosModel verificaNFVeiculos = DbContext.Obter<VerificaNFFiaVeiculosModel>(
                sql,
                new
                {
                    Empresa = iPfEmp,
                    Revenda = iPfRev,
                    NumeroNF = iPfNroNF,
                    SerieNF = sPfSerieNF,
                    TipoTransacao = sPfTpTransacao,
                    Contador = iPfCont
                }, transaction: transaction);

            string statusenvio;
            string statusnota;

            // A null result means no qualifying vehicle line, so no vehicle row is written.
            if (verificaNFVeiculos != null)
            {
                // A vehicle with NovoUsado equal to "U" ends the method without inserting
                // anything.
                if (verificaNFVeiculos.NovoUsado == "U")
                {
                    return;
                }

                // Header status "F" is stored as "E"; any other status is copied unchanged.
                statusenvio = verificaNFVeiculos.Status == "F" ? "E" : verificaNFVeiculos.Status;
                statusnota = "V";

                // Table and ID column names come from the prefix, so "CHR" gives CHR_XML and
                // ID_CHR_XML. The ID subquery yields MAX+1, or 1 on an empty table because
                // COALESCE turns the missing maximum into 0.
                sql =
                    $@"INSERT INTO {this.TabelaMontadora}_XML 
                       (ID_{this.TabelaMontadora}_XML, 
                        EMPRESA, 
                        REVENDA, 
                        NUMERO_NOTA_FISCAL, 
                        SERIE_NOTA_FISCAL, 
                        TIPO_TRANSACAO, 
                        CONTADOR, 
                        TIPO_NOTA, 
                        STATUS_ENVIO, 
                        STATUS_NOTA) 
                       VALUES (
                        (SELECT COALESCE(MAX(ID_{this.TabelaMontadora}_XML),0)+1 FROM {this.TabelaMontadora}_XML), 
                        :Empresa, 
                        :Revenda, 
                        :NumeroNF, 
                        :SerieNF, 
                        :TipoTransacao, 
                        :Contador, 
                        :TipoNota, 
                        :StatusEnvio, 
                        :StatusNota)";

                // Column binding as written: TIPO_NOTA gets statusnota ("V" here), STATUS_ENVIO is
                // always "P", and STATUS_NOTA gets statusenvio, the mapped header status.
                DbContext.Execute(
                    sql,
                   new
                   {
                       Empresa = iPfEmp,
                       Revenda = iPfRev,
                       NumeroNF = iPfNroNF,
                       SerieNF = sPfSerieNF,
                       TipoTransacao = sPfTpTransacao,
                       Contador = iPfCont,
                       TipoNota = statusnota,
                       StatusEnvio = "P",
                       StatusNota = statusenvio
                   }, transaction: transaction);
            }
        }

        /// <summary>
        /// Parts check; unlike the other two, it can insert a row without a matching line.
        /// </summary>
        private void NFPecas(
            int iPfEmp,
            int iPfRev,
            int iPfNroNF,
            string sPfSerieNF,
            string sPfTpTransacao,
            int iPfCont, IDbTransaction transaction = null)
        {
            // Set only when a transaction is passed and both iPfEmp and iPfRev are positive; when
            // set, a row is inserted even if no parts line matched.
            bool entradaenriquecida = false;

            if (transaction != null && iPfEmp > 0 && iPfRev > 0)
            {
                entradaenriquecida = true;
            }

            // Unlike the vehicle query, this one has no status <> 'A' filter and also accepts
            // output subtype 'I'; the status it returns decides whether a parts row is written.
            string sql = @$"SELECT FMC.STATUS
                               FROM FAT_MOVIMENTO_CAPA FMC 
                               INNER JOIN FAT_MOVIMENTO_ITEM FMI ON (FMC.EMPRESA = FMI.EMPRESA 
                                    AND FMC.REVENDA = FMI.REVENDA 
                                    AND FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL 
                                    AND FMC.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL 
                                    AND FMC.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO 
                                    AND FMC.CONTADOR = FMI.CONTADOR)
                               INNER JOIN FAT_TIPO_TRANSACAO FTT on (FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO)
                                    WHERE FMC.EMPRESA = :Empresa 
                                    AND FMC.REVENDA = :Revenda 
                                    AND FMC.NUMERO_NOTA_FISCAL = :NumeroNF 
                                    AND FMC.SERIE_NOTA_FISCAL = :SerieNF 
                                    AND FMC.TIPO_TRANSACAO = :TipoTransacao 
                                    AND FMC.CONTADOR = :Contador
                                    AND ((FTT.TIPO = 'S' AND FTT.SUBTIPO_TRANSACAO IN ('N','I')) 
                                    OR (FTT.TIPO = 'E' AND FTT.SUBTIPO_TRANSACAO = 'D'))";

            string statusnota = DbContext.ObterScalar<string>(sql,
                new
                {
                    Empresa = iPfEmp,
                    Revenda = iPfRev,
                    NumeroNF = iPfNroNF,
                    SerieNF = sPfSerieNF,
                    TipoTransacao = sPfTpTransacao,
                    Contador = iPfCont
                }, transaction: transaction);

            // The non-short-circuit | evaluates both sides, and the insert runs when a status was
            // found or entradaenriquecida is true. Example: with a transaction, iPfEmp 1, iPfRev 1
            // and no parts lines, statusnota is null and statusenvio starts null. It is then
            // forced to "E", and a row is still inserted.
            if (!string.IsNullOrEmpty(statusnota) | entradaenriquecida)
            {
                string statusenvio = statusnota == "F" ? "E" : statusnota;

                if (entradaenriquecida)
                {
                    // The enriched case overrides the mapped status, so a found "F" or any other
                    // status also ends up as "E".
                    statusenvio = "E";
                }

                // statusnota is reused to carry the TIPO_NOTA value "P" for parts.
                statusnota = "P";

                sql = $@"INSERT INTO {this.TabelaMontadora}_XML 
                        (ID_{this.TabelaMontadora}_XML,
                         EMPRESA, 
                         REVENDA, 
                         NUMERO_NOTA_FISCAL, 
                         SERIE_NOTA_FISCAL,
                         TIPO_TRANSACAO, 
                         CONTADOR, 
                         TIPO_NOTA, 
                         STATUS_ENVIO, 
                         STATUS_NOTA) 
                         VALUES (
                         (Select coalesce(max(ID_{this.TabelaMontadora}_XML),0)+1 FROM {this.TabelaMontadora}_XML ), 
                         :Empresa, 
                         :Revenda, 
                         :NumeroNF, 
                         :SerieNF, 
                         :TipoTransacao, 
                         :Contador, 
                         :TipoNota, 
                         :StatusEnvio, 
                         :StatusNota)";

                // Same binding as the vehicle insert: TIPO_NOTA "P", STATUS_ENVIO "P", and
                // STATUS_NOTA the mapped or forced status.
                DbContext.Execute(sql,
                    new
                    {
                        Empresa = iPfEmp,
                        Revenda = iPfRev,
                        NumeroNF = iPfNroNF,
                        SerieNF = sPfSerieNF,
                        TipoTransacao = sPfTpTransacao,
                        Contador = iPfCont,
                        TipoNota = statusnota,
                        StatusEnvio = "P",
                        StatusNota = statusenvio
                    }, transaction: transaction);
            }
        }

        private void NFServicos(
            int iPfEmp,
            int iPfRev,
            int iPfNroNF,
            string sPfSerieNF,
            string sPfTpTransacao,
            int iPfCont, IDbTransaction transaction = null)
        {
            // Same invoice and transaction-type filter as the parts query, joined to service lines
            // instead of item lines.
            string sql = @"SELECT FMC.STATUS
                                    FROM FAT_MOVIMENTO_CAPA FMC
                                    INNER JOIN FAT_MOVIMENTO_SERVICO FMS ON
                                        FMC.EMPRESA = FMS.EMPRESA AND
                                        FMC.REVENDA = FMS.REVENDA AND
                                        FMC.NUMERO_NOTA_FISCAL = FMS.NUMERO_NOTA_FISCAL AND
                                        FMC.SERIE_NOTA_FISCAL = FMS.SERIE_NOTA_FISCAL AND
                                        FMC.TIPO_TRANSACAO = FMS.TIPO_TRANSACAO AND
                                        FMC.CONTADOR = FMS.CONTADOR
                                    INNER JOIN FAT_TIPO_TRANSACAO FTT ON
                                        FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
                                    WHERE
                                        FMC.EMPRESA = :Empresa AND
                                        FMC.REVENDA = :Revenda AND
                                        FMC.NUMERO_NOTA_FISCAL = :NumeroNF AND
                                        FMC.SERIE_NOTA_FISCAL = :SerieNF AND
                                        FMC.TIPO_TRANSACAO = :TipoTransacao AND
                                        FMC.CONTADOR = :Contador AND
                                        ((FTT.TIPO = 'S' AND FTT.SUBTIPO_TRANSACAO IN ('N','I')) OR
                                        (FTT.TIPO = 'E' AND FTT.SUBTIPO_TRANSACAO = 'D'))";

            string statusnota = DbContext.ObterScalar<string>(sql,
                new
                {
                    Empresa = iPfEmp,
                    Revenda = iPfRev,
                    NumeroNF = iPfNroNF,
                    SerieNF = sPfSerieNF,
                    TipoTransacao = sPfTpTransacao,
                    Contador = iPfCont
                }, transaction: transaction);

            // Only a found status leads to an insert. There is no transaction-based override here,
            // so a call with a transaction but no service lines writes nothing.
            if (!string.IsNullOrEmpty(statusnota))
            {
                // Same "F" to "E" mapping as the other checks.
                string statusenvio = statusnota == "F" ? "E" : statusnota;
                // "S" is the TIPO_NOTA value for services rows, beside "V" for vehicles and "P"
                // for parts.
                statusnota = "S";

                sql =
                    $@"INSERT INTO {this.TabelaMontadora}_XML
                         (ID_{this.TabelaMontadora}_XML, 
                          EMPRESA, 
                          REVENDA, 
                          NUMERO_NOTA_FISCAL, 
                          SERIE_NOTA_FISCAL, 
                          TIPO_TRANSACAO, 
                          CONTADOR, 
                          TIPO_NOTA,
                          STATUS_ENVIO, 
                          STATUS_NOTA)
                             VALUES (
                             (Select coalesce(max(ID_{this.TabelaMontadora}_XML),0)+1 FROM {this.TabelaMontadora}_XML ), 
                             :Empresa, 
                             :Revenda, 
                             :NumeroNF, 
                             :SerieNF, 
                             :TipoTransacao, 
                             :Contador, 
                             :TipoNota, 
                             :StatusEnvio,
                             :StatusNota)";

                // STATUS_ENVIO is again the constant "P" while STATUS_NOTA carries the mapped
                // header status; the ID comes from the same MAX+1 subquery.
                DbContext.Execute(sql,
                    new
                    {
                        Empresa = iPfEmp,
                        Revenda = iPfRev,
                        NumeroNF = iPfNroNF,
                        SerieNF = sPfSerieNF,
                        TipoTransacao = sPfTpTransacao,
                        Contador = iPfCont,
                        TipoNota = statusnota,
                        StatusEnvio = "P",
                        StatusNota = statusenvio
                    }, transaction: transaction);
            }
        }
    }
}
