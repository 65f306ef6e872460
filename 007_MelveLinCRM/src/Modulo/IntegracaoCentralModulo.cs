/*
 * Searches clients by name, code or phone and lists a company and branch's call history, naming
 * the caller of each call that has no linked contact. GetHistoricoLigacoesFAA loads call rows into
 * TotalLigacoes and formats each number. It hands the row to IdentificaCliente, which checks the
 * Pessoas cache through BuscaPessoa before querying the client phone columns, then caches the
 * outcome. Pessoas is cleared at the start and end of each history call, so cached lookups last
 * only for that call. ReproduzirGravacaoClick asks the phone central to play a recording on an
 * extension.
 */
using MelveLin.DTO.Models.CRM;
using MelveLin.ExceptionManager;
using MelveLin.Infra;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.CRM.Modulo
{
    public class IntegracaoCentralModulo : BaseModulo
    {

        /// <summary>
        /// Phone-to-client lookup cache, one entry per normalized number. Numbers with no matching
        /// client are kept too, so they are not queried twice within one history call.
        /// </summary>
        private List<TPessoaModel> Pessoas = new List<TPessoaModel>();
        /// <summary>
        /// Raw rows of the latest history query, replaced on each call.
        /// </summary>
        private List<TotalLigacoesModel> TotalLigacoes = new List<TotalLigacoesModel>();

        /// <summary>
        /// Supplies the DDD that is put in front of 8- and 9-digit numbers during formatting.
        /// </summary>
        private CentralTelefonicaModulo CentralTelefonica = new CentralTelefonicaModulo();


        /// <summary>
        /// Chooses between two queries. A name/code search runs when a client code, a name or
        /// non-numeric identified text is given; otherwise a numeric identified text triggers a
        /// search across five phone columns. The filter model supplies the bind values, and its
        /// NumeroIdentificado is rewritten in place, so a caller that reuses the model sees the
        /// changed value.
        /// </summary>
        public List<ClienteIdentificadoModel> GetClienteIdentificado(FiltroClienteIdentificadoModel model)
        {
            string sql = "";
            bool Numerico = false;

            // Numerico is true when the identified text is not a number, e.g. "SILVA"; such text
            // is matched as a name prefix rather than as a phone.
            if (!string.IsNullOrEmpty(model.NumeroIdentificado) && !CNPUtils.IsNumber(model.NumeroIdentificado))
            {
                Numerico = true;
            }

            if ((model.CodigoCliente != null) || !string.IsNullOrEmpty(model.Nome) || Numerico)
            {

                sql = @"select 
                                FC.CLIENTE Cliente, 
                                FC.NOME Nome, 
                                FC.MUNICIPIO_ENTREGA MunicipioEntrega, 
                                FC.UF_ENTREGA UfEntrega, 
                                '' Chassi 
                            from FAT_CLIENTE FC 
                            left join FAT_PESSOA_FISICA FPI 
                            on (FC.CLIENTE = FPI.CLIENTE) 
                            left join FAT_PESSOA_JURIDICA FPJ 
                            on (FC.CLIENTE = FPJ.CLIENTE) 
                            where FC.CLIENTE = FC.CLIENTE ";

                if (Numerico)
                {
                    // The trailing % turns the name match into a prefix search: "SILV" finds both
                    // "SILVA" and "SILVEIRA".
                    model.NumeroIdentificado = model.NumeroIdentificado + "%";
                    sql += " and FC.NOME like :NumeroIdentificado ";
                }

                if (model.CodigoCliente != null)
                {
                    sql += " and FC.CLIENTE = :CodigoCliente ";
                }

                sql += " order by FC.NOME ";
            }
            else if (!string.IsNullOrEmpty(model.NumeroIdentificado))
            {
                // Round-tripping through ToLong and back to text normalizes the number; a long
                // prints without leading zeros.
                model.NumeroIdentificado = model.NumeroIdentificado.ToLong().ToString();

                // Numbers of ten or more characters are shortened with CNPUtils.Copy from position
                // 2 before matching; shorter ones are compared as they are.
                if (model.NumeroIdentificado.Length >= 10)
                {
                    model.NumeroIdentificado = CNPUtils.Copy(model.NumeroIdentificado, 2, model.NumeroIdentificado.Length - 2);
                }

                // UNION merges the five phone-column searches and removes duplicate rows, so a
                // client whose phone and mobile both match appears once. Chassi is filled with an
                // empty value.
                sql = @"select 
                            CLI.CLIENTE Cliente, 
                            CLI.NOME Nome,
                            CLI.MUNICIPIO_ENTREGA MunicipioEntrega, 
                            CLI.UF_ENTREGA UfEntrega, 
                            '' Chassi 
                        from FAT_CLIENTE CLI 
                        where CLI.TELEFONE = :NumeroIdentificado
                        union 
                        select 
                            CLI.CLIENTE Cliente, 
                            CLI.NOME Nome, 
                            CLI.MUNICIPIO_ENTREGA MunicipioEntrega, 
                            CLI.UF_ENTREGA UfEntrega, 
                            '' Chassi 
                        from FAT_CLIENTE CLI 
                        where CLI.CELULAR = :NumeroIdentificado
                        union 
                        select 
                            CLI.CLIENTE Cliente, 
                            CLI.NOME Nome, 
                            CLI.MUNICIPIO_ENTREGA MunicipioEntrega, 
                            CLI.UF_ENTREGA UfEntrega, 
                            '' Chassi 
                        from FAT_CLIENTE CLI 
                        where CLI.FAX = :NumeroIdentificado
                        union 
                        select 
                            CLI.CLIENTE Cliente, 
                            CLI.NOME Nome, 
                            CLI.MUNICIPIO_ENTREGA MunicipioEntrega, 
                            CLI.UF_ENTREGA UfEntrega, 
                            '' Chassi 
                        from FAT_CLIENTE CLI 
                        left join FAT_PESSOA_FISICA FPI 
                        on (CLI.CLIENTE = FPI.CLIENTE) 
                        where FPI.TELEFONE_COMERCIAL = :NumeroIdentificado
                        union 
                        select 
                            CLI.CLIENTE Cliente, 
                            CLI.NOME Nome, 
                            CLI.MUNICIPIO_ENTREGA MunicipioEntrega, 
                            CLI.UF_ENTREGA UfEntrega, 
                            '' Chassi 
                        from FAT_CLIENTE CLI 
                        left join FAT_PESSOA_JURIDICA FPJ 
                        on (CLI.CLIENTE = FPJ.CLIENTE) 
                        where FPJ.TELEFONE_LOCADOR = :NumeroIdentificado ";
            }

            // The model is the parameter source for :NumeroIdentificado and :CodigoCliente.
            var sqlClient = DbContext.ObterLista<ClienteIdentificadoModel>(sql, model);

            return sqlClient;
        }

        /// <summary>
        /// Builds the call-history query from the filter, formats each row's number and tries to
        /// identify the caller. It then applies the name filter in memory and throws
        /// BeltaroException when nothing remains, so callers never receive an empty list.
        /// </summary>
        public List<HistoricoDeLigacoesModel> GetHistoricoLigacoesFAA(FiltroHistoricoDeLigacoesModel filtro)
        {
            string sql = "";
            // Here any non-Oracle database is labeled SQL Server; the label picks the date literal
            // syntax and the duration expression.
            var dbContext = DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";

            List<HistoricoDeLigacoesModel> ret = new List<HistoricoDeLigacoesModel>();

            // Bind values for :Empresa and :Revenda in the WHERE clause.
            var request = new { empresa = filtro.Empresa, revenda = filtro.Revenda };

            // Start with an empty cache so that numbers identified in an earlier call are looked
            // up again.
            if (Pessoas.Count > 0)
            {
                Pessoas.Clear();
            }

            // An incomplete or inverted range is replaced by today at both ends. For example, a
            // start after the end, or only an end date, yields today's calls only.
            if ((filtro.DataInicial == null && filtro.DataFinal != null) || (filtro.DataInicial != null && filtro.DataFinal == null) 
                || (filtro.DataInicial != null && filtro.DataFinal != null && filtro.DataInicial > filtro.DataFinal))
            {
                filtro.DataInicial = DateTime.Now;
                filtro.DataFinal = DateTime.Now;
            }

            // With no extension filter and no other criterion, the range defaults to today, so the
            // query does not return the branch's full history.
            if (string.IsNullOrEmpty(filtro.Ramais)) 
            {
                if (filtro.DataInicial == null && filtro.DataFinal == null && string.IsNullOrEmpty(filtro.Nome) && string.IsNullOrEmpty(filtro.Telefone) && filtro.Entrada == false && filtro.Saida == false)
                {
                    filtro.DataInicial = DateTime.Now;
                    filtro.DataFinal = DateTime.Now;
                }
            }

            sql = @"SELECT FTC.NOME Nome,
                                 CLH.RAMAL Ramal,
                                 CLH.CONTATO Contato,
                                 CLH.DISPOSITIVO_ASSOCIADO DispositivoAssociado,
                                 CLH.DISPOSITIVO_ONHOOK OnHook,
                                 CAC.CLIENTE Cliente,
                                 CLH.CENTRAL_TELEFONICA CentralTelefonica,
                                 CLH.CAUSA_LIBERACAO CausaLiberacao,
                                 CASE CLH.CAUSA_LIBERACAO
                                      WHEN 'N' THEN 'Ch. não atendida'
                                      WHEN 'D' THEN 'Desistência chamada'
                                      WHEN 'L' THEN 'Normal'
                                      WHEN 'H' THEN 'Hold'
                                      WHEN 'C' THEN 'Conferência'
                                      WHEN 'O' THEN 'Ocupado'
                                      WHEN 'X' THEN 'Ch. entrou na fila'
                                      WHEN 'A' THEN 'Lib. DAC'
                                 ELSE 'Causa Inválida' end StatusDaLigacao,
                                 CASE
                                      WHEN CLH.ARQUIVO_GRAVACAO IS NULL THEN 'N'
                                      ELSE 'S' END Gravacao,
                                 CLH.DISPOSITIVO_ACAO DispositivoAcao,
                                 CLH.FALHAS_XML FalhasXML,
                                 CLH.DTA_HORA_INICIAL DataHoraInicial,
                                 CLH.ARQUIVO_GRAVACAO ArquivoGravacao,
                                 CLH.ID ID,
                                 CLH.ENT_SAI ES, ";

            // Subtracting the two timestamps gives days on both databases, and multiplying by 1440
            // converts to minutes. For example, a 90-second call is 0.0010417 days, which is 1.5
            // minutes.
            if (dbContext.Equals("ORACLE"))
            {
                sql += " (CLH.DTA_HORA_FINAL - CLH.DTA_HORA_INICIAL) * 1440 Duracao, ";
            }
            else
            {
                sql += " CONVERT(FLOAT, (CLH.DTA_HORA_FINAL - CLH.DTA_HORA_INICIAL)) * 1440 Duracao, ";
            }

            sql += @" CLH.EMPRESA Empresa,
                            CLH.REVENDA Revenda
                       FROM CAC_LIGACAO_HISTORICO CLH
                  LEFT JOIN CAC_CONTATO CAC ON (CLH.EMPRESA = CAC.EMPRESA AND CLH.REVENDA = CAC.REVENDA AND CLH.CONTATO = CAC.CONTATO)
                  LEFT JOIN FAT_CLIENTE FTC ON (CAC.CLIENTE = FTC.CLIENTE)
                      WHERE CLH.EMPRESA = :Empresa
                        AND CLH.REVENDA = :Revenda ";

            if (!string.IsNullOrEmpty(filtro.Ramais)) 
            {
                // Only comma-separated entries that parse as whole numbers are kept, e.g. " 101,
                // 2a ,205" becomes "101,205", so the IN list holds plain numbers.
                string ramais = string.Join(",", filtro.Ramais.Split(',').Select(r => r.Trim()).Where(r => long.TryParse(r, out _)));
                sql += $" AND CLH.RAMAL IN ({ramais}) ";
            }

            if (filtro.DataInicial != null && filtro.DataFinal != null) 
            {
                // The start is midnight of the first date and the end is 23:59:59 of the last
                // date, so calls made during the whole final day fall inside BETWEEN.
                sql += $@" AND CLH.DTA_HORA_INICIAL BETWEEN {CNPUtils.DataHoraPSql(filtro.DataInicial.Value.Date, dbContext)} 
                                AND {CNPUtils.DataHoraPSql(filtro.DataFinal.Value.Date.AddHours(23).AddMinutes(59).AddSeconds(59), dbContext)} ";
            }

            if (!string.IsNullOrEmpty(filtro.Telefone)) 
            {
                // The trimmed DDD, if any, is put in front of the phone, quotes are doubled, and
                // the result is matched anywhere inside the associated device number.
                sql += $" AND CLH.DISPOSITIVO_ASSOCIADO LIKE '%{(filtro.DDD?.Trim() + filtro.Telefone).Replace("'", "''")}%' ";
            }

            // The direction filter applies only when exactly one of Saida and Entrada is set; with
            // both or neither set, calls in both directions are returned.
            if ((filtro.Saida && !filtro.Entrada) || (!filtro.Saida && filtro.Entrada))
            {
                if (filtro.Saida)
                {
                    sql += " AND CLH.ENT_SAI = 'S' ";
                }
                else
                {
                    sql += " AND CLH.ENT_SAI = 'E' ";
                }
            }

            sql += " ORDER BY CLH.DTA_HORA_INICIAL ";

            TotalLigacoes = DbContext.ObterLista<TotalLigacoesModel>(sql, request);

            if (TotalLigacoes.Count > 0)
            {

                foreach (var item in TotalLigacoes)
                {

                    // The displayed number starts from the associated device and is normalized
                    // only when longer than five characters. Shorter values, such as internal
                    // extensions, stay unformatted and skip caller identification.
                    item.Numero = item.DispositivoAssociado;
                    if (item.Numero?.Length > 5)
                    {
                        // A leading 0 is dropped; if the rest is still over 20 characters, 20 of
                        // them are kept, starting from its second character.
                        if (item.Numero.IndexOf('0') == 0)
                        {
                            item.Numero = item.Numero.Substring(1, item.Numero.Length - 1);

                            if (item.Numero.Length > 20)
                            {
                                item.Numero = item.Numero.Substring(1, 20);
                            }
                        }

                        // Eight- and nine-digit numbers get the central's DDD in front. With a
                        // two-digit DDD they become 10 or 11 digits and reach the formatting
                        // below, e.g. 987654321 with DDD 51 becomes 51987654321 and then (51)
                        // 98765-4321.
                        if (item.Numero.Length == 8)
                        {
                            item.Numero = CentralTelefonica.DDD.ToString() + item.Numero;
                        }

                        if (item.Numero.Length == 9)
                        {
                            item.Numero = CentralTelefonica.DDD.ToString() + item.Numero;
                        }

                        // Ten digits format as (DD) NNNN-NNNN and eleven as (DD) NNNNN-NNNN; any
                        // other length keeps its unformatted digits.
                        if (item.Numero.Length == 10)
                        {
                            item.Numero = "(" + item.Numero.Substring(0, 2) + ") " + item.Numero.Substring(2, 4) + "-" + item.Numero.Substring(6, 4);
                        }

                        if (item.Numero.Length == 11)
                        {
                            item.Numero = "(" + item.Numero.Substring(0, 2) + ") " + item.Numero.Substring(2, 5) + "-" + item.Numero.Substring(7, 4);
                        }

                        // Passing false means an unidentified number leaves the row without a
                        // client instead of throwing.
                        IdentificaCliente(item, false);
                    }

                    // Data is null when the start time is null. Duracao is rounded to two decimals
                    // in the current culture and followed by " min", e.g. 1.5 becomes "1.50 min".
                    ret.Add(new HistoricoDeLigacoesModel
                    {
                        ID = item.ID,
                        OnHook = item.OnHook,
                        CentralTelefonica = item.CentralTelefonica,
                        ArquivoGravacao = item.ArquivoGravacao,
                        Gravacao = item.Gravacao,
                        ES = item.ES,
                        Ramal = item.Ramal,
                        Data = item.DataHoraInicial?.ToString("dd/MM/yyyy HH:mm:ss"),
                        Duracao = Convert.ToDecimal(item.Duracao).ToString("N2") + " min",
                        Numero = item.Numero,
                        Contato = item.Contato,
                        StatusDaLigacao = item.StatusDaLigacao,
                        Nome = item.Nome
                    });
                }
            }

            // The name filter runs after identification, so names found through the phone lookup
            // also count. It is a case-insensitive substring match, and rows with no name are
            // dropped.
            if (!string.IsNullOrEmpty(filtro.Nome))
            {
                ret = ret.Where(x => !string.IsNullOrEmpty(x.Nome) && x.Nome.ToUpper().Contains(filtro.Nome.ToUpper())).ToList();
            }

            // Clearing again at the end keeps cached lookups from outliving this call.
            if (Pessoas.Count > 0)
            {
                Pessoas.Clear();
            }

            // No matching rows is reported by the exception below, not by an empty list.
            if (ret != null && ret.Count > 0)
                return ret;

            throw new BeltaroException("Nenhum registro encontrado com os parâmetros informados.");

        }

        /// <summary>
        /// Fills Cliente and Nome on a call with no linked contact by matching its associated
        /// device number against the client phone columns. Pessoas avoids repeated queries for the
        /// same number. With exibeMensagem true, a number that matches no client throws; calls with
        /// a contact or a non-numeric device are left untouched.
        /// </summary>
        private void IdentificaCliente(TotalLigacoesModel ligacao, bool exibeMensagem)
        {
            if (ligacao.Contato == null)
            {

                string Num;
                bool Numerico = false;

                Num = CNPUtils.LimpaString(ligacao.DispositivoAssociado);

                // long.Parse throws on empty, non-digit or overlong text, and the catch leaves
                // Numerico false so such devices are skipped. Parsing and printing also drops
                // leading zeros.
                try
                {
                    Num = long.Parse(Num).ToString();
                    Numerico = true;

                }
                catch
                {
                }

                if (!string.IsNullOrEmpty(Num) & Numerico)
                {
                    Num = CNPUtils.LimpaString(Num);

                    // With more than nine digits, the first two are removed, e.g. 51987654321
                    // becomes 987654321.
                    if (Num.Length > 9)
                    {
                        Num = Num.Substring(2);
                    }

                    // A cache hit returns the earlier result, including a cached miss that has no
                    // client.
                    var Pessoa = BuscaPessoa(Num);

                    if (Pessoa == null)
                    {
                        // Num holds digits only, so it is written as a numeric literal into each
                        // of the five phone-column searches.
                        string sqlPessoa = $@"SELECT CLI.CLIENTE,
                                                     CLI.NOME,
                                                     CLI.MUNICIPIO_ENTREGA,
                                                     CLI.UF_ENTREGA,
                                                     '' CHASSI
                                                FROM FAT_CLIENTE CLI
                                               WHERE CLI.TELEFONE = {Num}
                                               UNION 
                                              SELECT CLI.CLIENTE,
                                                     CLI.NOME,
                                                     CLI.MUNICIPIO_ENTREGA,
                                                     CLI.UF_ENTREGA,
                                                     '' CHASSI
                                                FROM FAT_CLIENTE CLI
                                               WHERE CLI.CELULAR = {Num}
                                               UNION
                                              SELECT CLI.CLIENTE,
                                                     CLI.NOME,
                                                     CLI.MUNICIPIO_ENTREGA,
                                                     CLI.UF_ENTREGA,
                                                     '' CHASSI
                                                FROM FAT_CLIENTE CLI
                                               WHERE CLI.FAX = {Num}
                                               UNION
                                              SELECT CLI.CLIENTE,
                                                     CLI.NOME,
                                                     CLI.MUNICIPIO_ENTREGA,
                                                     CLI.UF_ENTREGA,
                                                     '' CHASSI
                                                FROM FAT_CLIENTE CLI
                                           LEFT JOIN FAT_PESSOA_FISICA FPI ON (CLI.CLIENTE = FPI.CLIENTE)
                                               WHERE FPI.TELEFONE_COMERCIAL = {Num}
                                               UNION
                                              SELECT CLI.CLIENTE,
                                                     CLI.NOME,
                                                     CLI.MUNICIPIO_ENTREGA,
                                                     CLI.UF_ENTREGA,
                                                     '' CHASSI
                                                FROM FAT_CLIENTE CLI
                                           LEFT JOIN FAT_PESSOA_JURIDICA FPJ ON (CLI.CLIENTE = FPJ.CLIENTE)
                                               WHERE FPJ.TELEFONE_LOCADOR = {Num}";

                        // When ToDictionary returns a row, its CLIENTE and NOME fill the entry;
                        // otherwise the entry holds only the phone.
                        var queryPessoa = DbContext.ToDictionary(sqlPessoa, null);

                        Pessoa = new TPessoaModel
                        {
                            Telefone = Num
                        };

                        if (queryPessoa != null)
                        {
                            Pessoa.Cliente = Convert.ToInt32(queryPessoa["CLIENTE"]);
                            Pessoa.Nome = queryPessoa["NOME"].ToString();

                        }

                        // Misses are cached too, so each distinct number is queried at most once
                        // per history call.
                        Pessoas.Add(Pessoa);

                    }

                    // Only a positive client code is copied onto the call.
                    if (Pessoa != null && Pessoa.Cliente > 0)
                    {
                        ligacao.Cliente = Pessoa.Cliente;
                        ligacao.Nome = Pessoa.Nome;
                    }
                    else if (exibeMensagem)
                    {
                        throw new BeltaroException("Nenhum registro encontrado com os parâmetros informados.");
                    }
                }

            }
        }
        /// <summary>
        /// Linear search of the cache by exact normalized phone text; returns the first match, or
        /// null when there is none.
        /// </summary>
        private TPessoaModel BuscaPessoa(string telefone)
        {
            if (Pessoas.Count > 0)
            {
                foreach (var item in Pessoas)
                {
                    if (item.Telefone.Equals(telefone))
                        return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Asks for a call's recording to be played on the target extension, through a
        /// CentralTelefonicaModulo built for the model's company, branch and user. A missing
        /// recording throws error 2554, and a recording with no target extension does nothing. A
        /// null central number is passed as 0.
        /// </summary>
        public void ReproduzirGravacaoClick(ReproduzirGravacaoClickModel model)
        {
            if (!string.IsNullOrEmpty(model.ArquivoGravacao))
            {
                if (model.RamalDestino.HasValue)
                {
                    CentralTelefonicaConstructorModel central = new CentralTelefonicaConstructorModel();
                    central.Empresa = model.Empresa;
                    central.Revenda = model.Revenda;
                    central.UsuarioVendedor = model.Usuario;

                    MelveLin.CRM.Modulo.CentralTelefonicaModulo centralModulo = new MelveLin.CRM.Modulo.CentralTelefonicaModulo(central);
                    centralModulo.ReproduzirGravacaoFunc(model.ArquivoGravacao, model.RamalDestino.ToString(), model.Empresa, model.Revenda, model.CentralTelefonica.GetValueOrDefault(0));
                }
            }
            else
            {
                throw new BeltaroException("[Erro 2554] Registro sem gravação vinculada.");
            }
        }

    }
}
