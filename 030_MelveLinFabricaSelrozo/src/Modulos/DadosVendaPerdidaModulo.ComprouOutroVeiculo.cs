/*
 * Lists the fichas behind the lost-sale "bought another vehicle" count. The static validator runs
 * first and gathers every filter problem into one exception list. The query method then builds a
 * WHERE text from the branch clause, the optional family, interest and level filters, the
 * lost-lead period test and a dialect-specific search for "Veiculo" in the survey text. DbContext
 * runs the query with the branch parameters, and each returned row is merged with the
 * other-vehicle data and the comment parsed from its survey JSON. BancoDados decides both the date
 * literals and the text-search function.
 */
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Requests.Fabrica.Selrozo.Relatorios;
using MelveLin.DTO.Results.Fabrica.Selrozo.Relatorios;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.FENLEMEXComponentes;
using MelveLin.Utils.Geral;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net;

namespace MelveLin.Fabrica.Selrozo.Modulos
{
    public partial class DadosVendaPerdidaModulo
    {
        /// <summary>
        /// Same checks as DetalhesValidarFiltros, without the searched column: this drill-down is
        /// always the "Comprou Outro Veículo" column.
        /// </summary>
        public static void DetalhesComprouOutroVeiculoValidarFiltros(VendaPerdidaDetalhesComprouOutroVeiculoRequest Filtros)
        {
            // Every check below appends to lError instead of stopping, so a request with several
            // problems gathers all of its messages before the single raise at the end.
            ExceptionList lError = new ExceptionList();

            // Empresa and Revenda must be positive, so zero counts as not informed.
            if (Filtros.Empresa <= 0)
                lError.AddMessage("Empresa não informada.");

            if (Filtros.Revenda <= 0)
                lError.AddMessage("Revenda não informada.");

            // Usuario is tested with < 0, so zero passes while negative values fail.
            if (Filtros.Usuario < 0)
                lError.AddMessage("Usuário não informado.");

            // Only the presence of a '.' anywhere is tested, not the list layout: "1.1,1.2" and
            // "1.x" both pass, while "11,12" fails.
            if (string.IsNullOrEmpty(Filtros.EmpresaRevenda))
                lError.AddMessage("Ao menos uma filial deve ser selecionada.");
            else if (!Filtros.EmpresaRevenda.Contains('.'))
                lError.AddMessage("Filtro de Empresa/Revenda informado [" + Filtros.EmpresaRevenda + "], formato esperado [1.1,1.2,1.3]");

            // IdNivel1 gets the same loose '.' test and is later handed to GetSqlInClauseCacFicha
            // together with the whole request.
            if (string.IsNullOrEmpty(Filtros.IdNivel1))
                lError.AddMessage("Id do 1º nível não informado.");
            else if (!Filtros.IdNivel1.Contains('.'))
                lError.AddMessage("Id do 1º nível informado [" + Filtros.IdNivel1 + "], formato esperado ex: [1.1]");

            // IdNivel2 is optional on its own but becomes required once IdNivel3 is given, so a
            // third level never arrives without its parent.
            if (string.IsNullOrEmpty(Filtros.IdNivel2) && !string.IsNullOrEmpty(Filtros.IdNivel3))
                lError.AddMessage("Id do 2º nível não informado.");

            // Both dates are required because the query reads DataIni.Value and DataFim.Value.
            if (!Filtros.DataIni.HasValue || !Filtros.DataFim.HasValue)
                lError.AddMessage("Período deve ser informado por completo.");
            // The order check compares only the Date parts, so an end time earlier in the day than
            // the start on the same date passes. The check is skipped when a date is missing,
            // since the previous check already reported that.
            if (Filtros.DataIni.HasValue && Filtros.DataFim.HasValue && Filtros.DataFim.Value.Date < Filtros.DataIni.Value.Date)
                lError.AddMessage("Data final de Abertura da Ficha não pode ser menor que a data inicial.");

            // All messages gathered above are handed over together, with status 412
            // (PreconditionFailed).
            lError.RaiseBeltaroException(HttpStatusCode.PreconditionFailed);
        }

        /// <summary>
        /// Leads lost in the period whose latest recovery survey names another vehicle (the same
        /// "Veiculo" test as the QtdComprouOutroVeiculo count), with the vehicle the customer bought
        /// and the survey comment read from the survey JSON.
        /// </summary>
        public List<VendaPerdidaDetalhesComprouOutroVeiculoResult> ObterVendaPerdidaDetalhesComprouOutroVeiculo(VendaPerdidaDetalhesComprouOutroVeiculoRequest Filtros)
        {
            // Validation runs before any SQL is built, since the period filter below reads
            // DataIni.Value and DataFim.Value.
            DetalhesComprouOutroVeiculoValidarFiltros(Filtros);

            // The branch clause comes back as SQL text in Command and its bound values in
            // Parameter, which is the object passed with the query below.
            var sqlEmpresaRevenda = GetSqlInClauseCacFicha(Filtros.IdNivel1, Filtros);

            // Command is wrapped in parentheses so any OR inside it stays grouped, and the
            // conditions appended with "and" apply to the whole branch filter.
            var where = $" Where ({sqlEmpresaRevenda.Command}) ";

            // A Familia of 0 or less adds no family condition, which keeps every family.
            if (Filtros.Familia > 0)
            {
                where += " and VM.FAMILIA = :Familia ";
            }

            // Interesse 0, 1 and 2 select contacts with NOVO_USADO 'N', 'U' and 'C'. Any other
            // value, such as 3, adds no condition and keeps every contact type.
            switch (Filtros.Interesse)
            {
                case 0:
                    where += " and CC.NOVO_USADO = 'N' ";
                    break;
                case 1:
                    where += " and CC.NOVO_USADO = 'U' ";
                    break;
                case 2:
                    where += " and CC.NOVO_USADO = 'C' ";
                    break;
            }

            where += GetSqlIdNivel(Filtros.TipoDetalhamento, Filtros.IdNivel2, Filtros.IdNivel3);

            where += $@" and CF.TEMPERATURA in ('X')
                            and exists (select distinct CA.FICHA
                                          from CAC_ATIVIDADE CA
                                         where CA.EMPRESA = CF.EMPRESA
                                           and CA.REVENDA = CF.REVENDA
                                           and CA.FICHA = CF.FICHA
                                           and CA.COD_ATIVIDADE in ('BRE')
                                           and CA.STATUS = 'R'
                                           and CA.DTA_ATIVIDADE between {FENLEMEXUtils.DataHoraPSql(Filtros.DataIni.Value.PrimeiraHora(), BancoDados)}
                                                                    and {FENLEMEXUtils.DataHoraPSql(Filtros.DataFim.Value.UltimaHora(), BancoDados)}
                                       ) ";

            where += BancoDados == "SQLSERVER"
                ? @" and CHARINDEX('""Veiculo""', CFPRES.PESQUISA) > 0 "
                : @" and INSTR(CFPRES.PESQUISA, '""Veiculo""') > 0 ";

            // Each row is a ficha with TEMPERATURA 'X' and a BRE activity of status 'R' dated from
            // the first hour of DataIni to the last hour of DataFim, whose latest type 'RE' survey
            // text contains the quoted key "Veiculo". CFP takes the highest ID_PESQUISA of type
            // 'RE' per ficha, and CFPRES brings that survey's PESQUISA. DtaVendaPerdida comes from
            // the highest-id BRE, RVN or DES activity with status 'R', which need not be the BRE
            // found in the period. The Veiculo test uses CHARINDEX on SQL Server and INSTR
            // otherwise.
            var sqlCod = @"select CF.FICHA,
                                   CF.DTA_ABERTURA as DtaAbertura,
                                   VENPER.DtaVendaPerdida,
                                   VF.DES_FAMILIA as DesFamilia,
                                   VM.DES_MODELO as DesModelo,
                                   FC.NOME as ClienteNome,
                                   FV.NOME as VendedorNome,
                                   CASE CC.NOVO_USADO
	                                  WHEN 'N' THEN 'NOVO'
	                                  WHEN 'U' THEN 'USADO'
	                                  ELSE 'VENDA DIRETA'
	                               END Interesse,
	                               CFPRES.PESQUISA
                              from CAC_FICHA CF
                             inner join CAC_CONTATO CC on (CC.EMPRESA = CF.EMPRESA and CC.REVENDA = CF.REVENDA and CC.CONTATO = CF.CONTATO_PRINCIPAL)
                             inner join GER_REVENDA GR on (GR.EMPRESA = CF.EMPRESA and GR.REVENDA = CF.REVENDA)
                             inner join FAT_VENDEDOR FV on (FV.EMPRESA = CC.EMPRESA and FV.REVENDA = CC.REVENDA and FV.USUARIO = CC.USUARIO_ENCAMINHADO)
                             inner join FAT_CLIENTE FC on (FC.CLIENTE = CC.CLIENTE)
                              left join VEI_PROPOSTA VP on (VP.EMPRESA = CF.EMPRESA and VP.REVENDA = CF.REVENDA and VP.CONTATO = CF.CONTATO_PRINCIPAL)
                              left join VEI_VEICULO VV on (VV.EMPRESA = VP.EMPRESA and VV.VEICULO = VP.VEICULO)
                              left join VEI_PEDIDO VPE on (VPE.EMPRESA = VP.EMPRESA AND VPE.PEDIDO = VP.PEDIDO)
                              left join CAC_INTERESSE CI on (CI.EMPRESA = CC.EMPRESA and CI.REVENDA = CC.REVENDA and CI.CONTATO = CC.CONTATO)
                              left join VEI_MODELO VM on (VM.EMPRESA = CC.EMPRESA and VM.MODELO = COALESCE(VV.MODELO,coalesce(VPE.MODELO,CI.MODELO)))
                             inner join VEI_FAMILIA VF on (VF.EMPRESA = VM.EMPRESA and VF.FAMILIA = coalesce(VM.FAMILIA,CI.FAMILIA))
                              left join (select max(CFP.ID_PESQUISA) as ID_PESQUISA,
                                                CFP.EMPRESA,
                                                CFP.REVENDA,
                                                CFP.FICHA
                                           from CAC_FICHA_PESQUISA CFP
                                          where TIPO = 'RE'
                                          group by CFP.EMPRESA,
                                                   CFP.REVENDA,
                                                   CFP.FICHA
                                        ) CFP on (CFP.EMPRESA = CF.EMPRESA and CFP.REVENDA = CF.REVENDA and CFP.FICHA = CF.FICHA)
                              left join (select CFP.PESQUISA,
                                                CFP.ID_PESQUISA,
                                                CFP.EMPRESA,
                                                CFP.REVENDA,
                                                CFP.FICHA
                                           from CAC_FICHA_PESQUISA CFP
                                        ) CFPRES on (CFPRES.EMPRESA = CF.EMPRESA and CFPRES.REVENDA = CF.REVENDA and CFPRES.FICHA = CF.FICHA and CFPRES.ID_PESQUISA = CFP.ID_PESQUISA)
                              left join (select MAX(ID_ATIVIDADE) as ID_ATIVIDADE,
                                                CA.EMPRESA,
                                                CA.REVENDA,
                                                CA.FICHA
                                           from CAC_ATIVIDADE CA
                                          where CA.COD_ATIVIDADE in ('BRE', 'RVN', 'DES')
                                            and CA.STATUS = 'R'
                                          group by CA.EMPRESA,
                                                   CA.REVENDA,
                                                   CA.FICHA
                                        ) CAPER on(CAPER.EMPRESA = CF.EMPRESA and CAPER.REVENDA = CF.REVENDA and CAPER.FICHA = CF.FICHA)
                              left join (select CA.DTA_ATIVIDADE as DtaVendaPerdida,
                                                CA.EMPRESA,
                                                CA.REVENDA,
                                                CA.FICHA,
                                                CA.ID_ATIVIDADE
                                           from CAC_ATIVIDADE CA
                                        ) VENPER on(VENPER.EMPRESA = CF.EMPRESA and VENPER.REVENDA = CF.REVENDA and VENPER.FICHA = CF.FICHA and VENPER.ID_ATIVIDADE = CAPER.ID_ATIVIDADE)
                              " + where;

            // Rows are read into VendaPerdidaDetalhesDadosResult by column name, so the aliases in
            // sqlCod must keep names that model carries.
            var result = DbContext.ObterLista<VendaPerdidaDetalhesDadosResult>(sqlCod, sqlEmpresaRevenda.Parameter);
            // One result is added per returned row, so duplicates in the query result reach the
            // caller unchanged.
            var retorno = new List<VendaPerdidaDetalhesComprouOutroVeiculoResult>();

            foreach (var item in result)
            {
                // A null or empty PESQUISA skips parsing and leaves resgate null. Otherwise the
                // JSON text is read into QuestionarioResgate.
                var resgate = string.IsNullOrEmpty(item.Pesquisa) ? null : JsonConvert.DeserializeObject<QuestionarioResgate>(item.Pesquisa);
                // A missing survey or missing Info falls back to an empty InfoOutroVeiculo, so the
                // vehicle fields below read its defaults instead of failing on null.
                var outroVeiculo = resgate?.Info ?? new InfoOutroVeiculo();

                // Ficha data is copied from the query row and the bought vehicle from the survey's
                // Info. Verbalizacao comes from DadosPesquisa.Comentario, or "" when the survey or
                // that part is absent.
                retorno.Add(new VendaPerdidaDetalhesComprouOutroVeiculoResult
                {
                    Ficha = item.Ficha,
                    DtaAbertura = item.DtaAbertura,
                    DtaVendaPerdida = item.DtaVendaPerdida,
                    Interesse = item.Interesse,
                    DesFamilia = item.DesFamilia,
                    DesModelo = item.DesModelo,
                    ClienteNome = item.ClienteNome,
                    VendedorNome = item.VendedorNome,
                    NovoUsado = outroVeiculo.NovoUsado,
                    Marca = outroVeiculo.Marca,
                    Veiculo = outroVeiculo.Veiculo,
                    Empresa = outroVeiculo.Empresa,
                    Valor = outroVeiculo.Valor,
                    Verbalizacao = resgate?.DadosPesquisa?.Comentario ?? ""
                });
            }

            // The list keeps the row order the database returned, and sqlCod has no ORDER BY, so
            // that order is not fixed.
            return retorno;
        }
    }
}
