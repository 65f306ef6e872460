/*
 * Builds a birthday report of individual clients linked to sales leads, plus the month and day
 * pick-lists its filters use. ObterAniversariantes validates the request through ValidarFiltros,
 * builds a WHERE clause piece by piece and adds the SQL that differs between the two supported
 * databases. It then runs one query through DbContext and returns typed rows. The database type is
 * read once, in the constructor, into BancoDados, and decides which SQL dialect is emitted.
 * Validation failures and empty results are both reported as BeltaroException with
 * PreconditionFailed status.
 */
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Requests;
using MelveLin.Infra;
using MelveLin.Infra.Interfaces;
using MelveLin.DTO.Results;
using MelveLin.ExceptionManager;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using MelveLin.Utils;
using MelveLin.DTO.Filtros;
using System.Dynamic;
using System.Net;
using static MelveLin.Utils.CNPComponentes.CNPUtils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Requests.Fabrica.Selrozo.Relatorios;
using MelveLin.Utils.Model;
using MelveLin.DTO.Results.Fabrica.Selrozo.Relatorios;

namespace MelveLin.Fabrica.Selrozo.Modulos
{
    public class DadosAniversariantesModulo : BaseModulo
    {
        /// <summary>
        /// Holds the database type taken from ConexaoDat.BancoDados when the module is built; only
        /// "ORACLE" and "SQLSERVER" get dialect-specific SQL below.
        /// </summary>
        private string BancoDados { get; set; }

        public DadosAniversariantesModulo()
        {
            BancoDados = ConexaoDat.BancoDados;
        }

        /// <summary>
        /// Returns twelve entries pairing month numbers 1 to 12 with their pt-BR month names in
        /// upper case, for example 3 with "MARÇO". The culture is fixed, so the names do not follow
        /// the server's culture.
        /// </summary>
        public static List<RelatorioFiltroGenericoResult> ObterListaMeses()
        {
            var retorno = new List<RelatorioFiltroGenericoResult>();
            var cultura = new CultureInfo("pt-BR");

            for (var mes = 1; mes <= 12; mes++)
            {
                retorno.Add(new RelatorioFiltroGenericoResult(mes, cultura.DateTimeFormat.GetMonthName(mes).ToUpper()));
            }

            return retorno;
        }

        /// <summary>
        /// Rejects months outside 1 to 12 with PreconditionFailed before building the list.
        /// </summary>
        public static List<int> ObterListaDiasMes(int Mes)
        {
            if (Mes <= 0 || Mes > 12) throw new BeltaroException($"Mês informado [{Mes}], informar um Mês entre 1 e 12.", null, (int)HttpStatusCode.PreconditionFailed);

            var retorno = new List<int>();
            // Year 2000 is a leap year, so February yields 29 and a 29 February birthday can be
            // chosen.
            var dias = DateTime.DaysInMonth(2000, Mes);

            // The loop starts at 0, so the list has one more entry than the month has days. For
            // April it runs 0..30, giving 31 values. A day of 0 is also the value
            // ObterAniversariantes treats as "no day filter".
            for (var dia = 0; dia <= dias; dia++)
            {
                retorno.Add(dia);
            }

            return retorno;
        }

        /// <summary>
        /// Each check appends a message to lTemErro instead of throwing at once. The final call
        /// raises the collected messages with PreconditionFailed status.
        /// </summary>
        public void ValidarFiltros(AniversariantesRequest Filtros)
        {
            var lTemErro = new Utils.Geral.ExceptionList();

            if (Filtros.Empresa <= 0) lTemErro.AddMessage("Empresa não informada.");
            if (Filtros.Revenda <= 0) lTemErro.AddMessage("Revenda não informada.");
            // Usuario may be 0; only negative values are flagged.
            if (Filtros.Usuario < 0) lTemErro.AddMessage("Usuário não informado.");
            if (string.IsNullOrEmpty(Filtros.EmpresaRevenda)) lTemErro.AddMessage("Ao menos uma filial deve ser selecionada.");
            else if (!Filtros.EmpresaRevenda.Contains('.')) lTemErro.AddMessage($"Filtro de Empresa/Revenda informado [{ Filtros.EmpresaRevenda }], formato esperado [1.1,1.2,1.3]");
            // The day is checked only when the month is valid, because DaysInMonth needs a month
            // from 1 to 12. A day of 0 or less skips the check and means the whole month.
            if (Filtros.MesAniversario <= 0 || Filtros.MesAniversario > 12) lTemErro.AddMessage($"Mês informado [{Filtros.MesAniversario}], informar um Mês entre 1 e 12.");
            else if (Filtros.DiaAniversario > 0)
            {
                if (Filtros.DiaAniversario > DateTime.DaysInMonth(2000, Filtros.MesAniversario)) lTemErro.AddMessage($"Dia informado [{Filtros.DiaAniversario}], informar um dia entre 1 e {DateTime.DaysInMonth(2000, Filtros.MesAniversario)}.");
            }

            // The order of the dates is checked only when both are given, and only by calendar
            // date. Open-ended ranges pass unchecked.
            if (Filtros.DataIni != null)
            {
                if (Filtros.DataFim != null)
                {
                    if (Filtros.DataFim.Value.Date < Filtros.DataIni.Value.Date) lTemErro.AddMessage("Data final de Abertura da Ficha não pode ser menor que a data inicial.");
                }
            }

            lTemErro.RaiseBeltaroException(HttpStatusCode.PreconditionFailed);
        }

        /// <summary>
        /// Runs ValidarFiltros first, so every later step can rely on a month from 1 to 12 and,
        /// when present, a valid day and an ordered date range.
        /// </summary>
        public List<AniversariantesResult> ObterAniversariantes(AniversariantesRequest Filtros)
        {
            ValidarFiltros(Filtros);

            string particulariadeBanco = "";
            // Every query keeps only clients with a birth date, because the month and day filters
            // read that column.
            string wherePadraoSql = "Where FPF.DTA_NASCIMENTO is not null ";

            // Produces both the branch condition text and the parameter object that is later
            // handed to DbContext.ObterLista. Filtros is passed along with the column names.
            var vEmpresaRevenda = CNPUtils.GetSqlInClauseEmpresaRevenda(Filtros.EmpresaRevenda, "CF.EMPRESA", "CF.REVENDA", Filtros);
            wherePadraoSql += $" and ({vEmpresaRevenda.Command}) ";

            // Familia above 0 filters on the model family. Because VM is left-joined, rows with no
            // resolvable model drop out once this filter is used.
            if (Filtros.Familia > 0) wherePadraoSql += " and VM.FAMILIA = :Familia ";
            // A Consultor of -1 or less means all consultants; 0 still filters.
            if (Filtros.Consultor > -1) wherePadraoSql += " and CC.USUARIO_ENCAMINHADO = :Consultor ";

            // With both dates the filter is a BETWEEN. With only one date it is an open-ended
            // comparison. Each date goes through PrimeiraHora or UltimaHora and is then written
            // into the SQL text by DataHoraPSql for the current BancoDados.
            if (Filtros.DataIni != null && Filtros.DataFim != null)
            {
                wherePadraoSql += $" and CF.DTA_ABERTURA between {DataHoraPSql(Filtros.DataIni.Value.PrimeiraHora(), BancoDados)} " +
                                  $"                        and {DataHoraPSql(Filtros.DataFim.Value.UltimaHora(), BancoDados)} ";
            }
            else
            {
                if (Filtros.DataIni != null) wherePadraoSql += $" and CF.DTA_ABERTURA >= {DataHoraPSql(Filtros.DataIni.Value.PrimeiraHora(), BancoDados)} ";
                if (Filtros.DataFim != null) wherePadraoSql += $" and CF.DTA_ABERTURA <= {DataHoraPSql(Filtros.DataFim.Value.UltimaHora(), BancoDados)} ";
            }

            // Any BancoDados value other than these two leaves particulariadeBanco empty and adds
            // no month or day condition. The phone columns, Detalhe and the birthday filter are
            // then missing from the query.
            switch (BancoDados)
            {
                case "ORACLE":
                    // Phones are written as DDD-number. The DDD is cast to three characters when
                    // above 99 and to two otherwise: DDD 11 with 987654321 gives "11-987654321".
                    // Detalhe shows the lead opening date as DD/MM/YYYY, joined with the Oracle ||
                    // operator.
                    particulariadeBanco = $"    case when FC.DDD_TELEFONE > 99\n                                      then CAST(FC.DDD_TELEFONE AS VARCHAR(3)) || CAST('-' AS CHAR(1)) || CAST(FC.TELEFONE AS VARCHAR(10))\n                                      else CAST(FC.DDD_TELEFONE AS VARCHAR(2)) || CAST('-' AS CHAR(1)) || CAST(FC.TELEFONE AS VARCHAR(10))\n                                   end Telefone,\n                                   case when FPF.DDD_COMERCIAL > 99\n                                      then CAST(FPF.DDD_COMERCIAL AS VARCHAR(3)) || CAST('-' AS CHAR(1)) || CAST(FPF.TELEFONE_COMERCIAL AS VARCHAR(10))\n                                      else CAST(FPF.DDD_COMERCIAL AS VARCHAR(2)) || CAST('-' AS CHAR(1)) || CAST(FPF.TELEFONE_COMERCIAL AS VARCHAR(10))\n                                   end TelefoneComercial,\n                                   case when FC.DDD_CELULAR > 99\n                                      then CAST(FC.DDD_CELULAR AS VARCHAR(3)) || CAST('-' AS CHAR(1)) || CAST(FC.CELULAR AS VARCHAR(10))\n                                      else CAST(FC.DDD_CELULAR AS VARCHAR(2)) || CAST('-' AS CHAR(1)) || CAST(FC.CELULAR AS VARCHAR(10))\n                                   end Celular,\n                                   'Ficha: ' || TO_CHAR(CF.DTA_ABERTURA, 'DD/MM/YYYY') as Detalhe, ";
                    // Month and day are taken from the birth date cast to TIMESTAMP, so the year
                    // is ignored and every year's birthdays in the month match.
                    wherePadraoSql += " and EXTRACT(month FROM (CAST (FPF.DTA_NASCIMENTO AS TIMESTAMP))) = :MesAniversario ";
                    if (Filtros.DiaAniversario > 0) wherePadraoSql += " and EXTRACT(DAY FROM (CAST (FPF.DTA_NASCIMENTO AS TIMESTAMP))) = :DiaAniversario ";
                    break;

                case "SQLSERVER":
                    // Same columns as the Oracle branch, but joined with + and formatted with
                    // FORMAT, the SQL Server forms.
                    particulariadeBanco = $"    case when FC.DDD_TELEFONE > 99\n                                      then CAST(FC.DDD_TELEFONE AS VARCHAR(3)) + CAST('-' AS CHAR(1)) + CAST(FC.TELEFONE AS VARCHAR(10))\n                                      else CAST(FC.DDD_TELEFONE AS VARCHAR(2)) + CAST('-' AS CHAR(1)) + CAST(FC.TELEFONE AS VARCHAR(10))\n                                   end Telefone,\n                                   case when FPF.DDD_COMERCIAL > 99\n                                      then CAST(FPF.DDD_COMERCIAL AS VARCHAR(3)) + CAST('-' AS CHAR(1)) + CAST(FPF.TELEFONE_COMERCIAL AS VARCHAR(10))\n                                      else CAST(FPF.DDD_COMERCIAL AS VARCHAR(2)) + CAST('-' AS CHAR(1)) + CAST(FPF.TELEFONE_COMERCIAL AS VARCHAR(10))\n                                   end TelefoneComercial,\n                                   case when FC.DDD_CELULAR > 99\n                                      then CAST(FC.DDD_CELULAR AS VARCHAR(3)) + CAST('-' AS CHAR(1)) + CAST(FC.CELULAR AS VARCHAR(10))\n                                      else CAST(FC.DDD_CELULAR AS VARCHAR(2)) + CAST('-' AS CHAR(1)) + CAST(FC.CELULAR AS VARCHAR(10))\n                                   end Celular,\n                                   'Ficha: ' + FORMAT (CF.DTA_ABERTURA, 'dd/MM/yyyy') as Detalhe, ";
                    // DATEPART takes month and day straight from the birth date; the placeholders
                    // are the same ones used in the Oracle branch.
                    wherePadraoSql += " and Datepart(month, FPF.DTA_NASCIMENTO) = :MesAniversario ";
                    if (Filtros.DiaAniversario > 0) wherePadraoSql += " and Datepart(day, FPF.DTA_NASCIMENTO) = :DiaAniversario ";
                    break;
            }

            // Codes K and X both map to "VENDA PERDIDA", and any unlisted TEMPERATURA code gives a
            // null DesTemperatura. particulariadeBanco ends with a comma so it fits between Tipo
            // and Email. The model comes first from the proposal's vehicle, then from its order,
            // then from the contact's interest. Because proposals and interests are left-joined,
            // one lead can yield several rows.
            string sql = $@"select FC.NOME as NomeCliente,
                                   FPF.DTA_NASCIMENTO as DtaNascimento,
                                   CF.TEMPERATURA,
                                   case CF.TEMPERATURA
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
                                   end DesTemperatura,
                                   CF.FICHA,
                                   VM.DES_MODELO as DesModelo,
                                   FV.NOME as NomeVendedor,
                                   case when CFC.ATIVO_PASSIVO = 'A'
                                      then 'PROSPECÇÃO'
                                      else 'RECEPÇÃO'
                                   end as Tipo,
                                   {particulariadeBanco}
                                   FC.E_MAIL_CASA as Email,
                                   CASE CC.NOVO_USADO
                                      WHEN 'N' THEN 'NOVO'
                                      WHEN 'U' THEN 'USADO'
                                      ELSE 'VENDA DIRETA'
                                   END Veiculo,
                                   FC.LOGRADOURO_ENTREGA as Logradouro,
                                   FC.COMPLEMENTO_ENTREGA as Complemento,
                                   FC.BAIRRO_ENTREGA as Bairro,
                                   FC.MUNICIPIO_ENTREGA as Municipio,
                                   FC.UF_ENTREGA as Uf,
                                   FC.CEP_ENTREGA as Cep,
                                   CF.DTA_ABERTURA as DtaAberturaFicha,
                                   VP.DTA_EMISSAO as DtaEmissaoProposta
                              from CAC_FICHA CF
                             inner join GER_REVENDA GR on (GR.EMPRESA = CF.EMPRESA and GR.REVENDA = CF.REVENDA)
                             inner join CAC_CONTATO CC on (CC.EMPRESA = CF.EMPRESA and CC.REVENDA = CF.REVENDA and CC.CONTATO = CF.CONTATO_PRINCIPAL)
                             inner join CAC_FORMA_CONTATO CFC on (CFC.EMPRESA = CC.EMPRESA and CFC.FORMA_CONTATO = CC.FORMA_CONTATO)
                             inner join FAT_VENDEDOR FV on (FV.EMPRESA = CC.EMPRESA and FV.REVENDA = CC.REVENDA and FV.USUARIO = CC.USUARIO_ENCAMINHADO)
                             inner join FAT_CLIENTE FC on (FC.CLIENTE = CC.CLIENTE)
                             inner join FAT_PESSOA_FISICA FPF on (FPF.CLIENTE = FC.CLIENTE)
                              left join VEI_PROPOSTA VP on (VP.EMPRESA = CF.EMPRESA and VP.REVENDA = CF.REVENDA and VP.CONTATO = CF.CONTATO_PRINCIPAL)
                              left join VEI_VEICULO VV on (VV.EMPRESA = VP.EMPRESA and VV.VEICULO = VP.VEICULO)
                              left join VEI_PEDIDO VPE on (VPE.EMPRESA = VP.EMPRESA AND VPE.PEDIDO = VP.PEDIDO)
                              left join CAC_INTERESSE CI on (CI.EMPRESA = CC.EMPRESA and CI.REVENDA = CC.REVENDA and CI.CONTATO = CC.CONTATO)
                              left join VEI_MODELO VM on (VM.EMPRESA = CC.EMPRESA and VM.MODELO = COALESCE(VV.MODELO,coalesce(VPE.MODELO,CI.MODELO)))
                             {wherePadraoSql}";

            // Only the parameter object from the branch clause is passed with the SQL.
            var lista = DbContext.ObterLista<AniversariantesResult>(sql, vEmpresaRevenda.Parameter);

            // An empty or null result is raised as an error instead of returned, so callers never
            // receive an empty list.
            if (lista == null || lista.Count <= 0) throw new BeltaroException($"Não foram encontrados registros para os filtros selecionados!", null, (int)HttpStatusCode.PreconditionFailed);

            return lista;
        }

    }
}
