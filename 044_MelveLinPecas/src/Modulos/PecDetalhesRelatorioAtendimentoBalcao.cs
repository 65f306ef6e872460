/*
 * Provides two lookups for a report: the order linked to a pending stock item, and a client's
 * remaining advance balance. SaldoAdiantamentos first reads a FIN_PARAMETRO flag that decides
 * whether advances from other revendas count. It packs that flag and its arguments into one filter
 * model and then runs up to five SUM queries over FIN_TITULO rows of type 'AD' with status 'EM' or
 * 'PP'. Every sum query appends the same optional revenda clause and department clause. Department
 * lists pass through DepartamentosSeguros because they are spliced into the SQL text instead of
 * being bound.
 */
using MelveLin.DTO.Models.Pecas;
using MelveLin.Infra.Modulos;
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace MelveLin.Pecas.Modulos
{
    public class PecDetalhesRelatorioAtendimentoBalcao : BaseModulo
    {
        public InformacaoPedidosRelatorioAtendimentoModel BuscaPedidosDoItem(PecConsultaItensAtendimentoBalcaoModel item)
        {
            // Links the item's OFI_PECA_PENDENTE rows to their PEC_PEDIDO order and also requires
            // a PEC_PECA_BALCAO row for the same item; item supplies Empresa, Revenda and
            // CodigoItem.
            var sql = @"SELECT PP.PEDIDO Pedido, PP.DTA_EMISSAO DataEmissao
                        FROM OFI_PECA_PENDENTE OPP
                        INNER JOIN PEC_PEDIDO PP ON (OPP.EMPRESA = PP.EMPRESA AND OPP.REVENDA = PP.REVENDA AND OPP.PEDIDO = PP.PEDIDO)
                        INNER JOIN PEC_PECA_BALCAO PPB ON ( PPB.EMPRESA = OPP.EMPRESA AND PPB.REVENDA = OPP.REVENDA AND PPB.ITEM_ESTOQUE = OPP.ITEM_ESTOQUE)
                        WHERE OPP.EMPRESA = :Empresa AND OPP.REVENDA = :Revenda AND OPP.ITEM_ESTOQUE = :CodigoItem";

            // Unlike the methods in the demand-history module, this call passes no transaction.
            return DbContext.Obter<InformacaoPedidosRelatorioAtendimentoModel>(sql, item);
        }

        /// <summary>
        /// The balance is the total of the client's advance titles minus payments and uses: 1000 in
        /// titles, 200 paid, 300 used, 100 committed and 50 committed on OS gives 350.
        /// </summary>
        public decimal SaldoAdiantamentos(int empresa, int revenda, int cliente, string departamentos)
        {
            var usaAdiantamentosOutrasRevendas = ConsideraAdiantamentosOutrasRevendas(empresa, revenda);

            var filtro = new FiltroAdiantamentosRelatorioAtendimentoModel() {
                Empresa = empresa, Revenda = revenda, Cliente = cliente, Departamentos = departamentos, UsaAdiantamentosOutrasRevenda = usaAdiantamentosOutrasRevendas
            };

            var saldo = SomaTitulosCliente(filtro);
            // When the first sum is zero or less, the four deductions are not queried and that
            // value is returned unchanged, so a client without advances gets 0.
            if (saldo > 0){
                saldo = saldo - SomaTitulosPagos(filtro) - SomaAdiantamentosUtilizados(filtro) - SomaAdiantamentosComprometidos(filtro) - SomaAdiantamentosComprometidosOs(filtro);
            }

            return saldo;
        }
        private decimal SomaAdiantamentosComprometidosOs(FiltroAdiantamentosRelatorioAtendimentoModel filtro)
        {
            // Sums OFI_FORMA_PAGAMENTO_OS values tied to one of the client's advance titles,
            // reaching the client through the OS contact and skipping contacts whose SITUACAO is
            // 'F'; the title's revenda is matched against F.REVENDA_TITULO, not F.REVENDA.
            string sql = @"SELECT SUM(F.VALOR) FROM CAC_CONTATO C, OFI_FORMA_PAGAMENTO_OS F, OFI_ORDEM_SERVICO OS, FIN_TITULO T
                        WHERE T.CLIENTE = :Cliente AND T.STATUS IN ('EM', 'PP') AND T.TIPO = 'AD' AND T.EMPRESA = :Empresa 
                            AND C.EMPRESA = F.EMPRESA AND C.REVENDA = F.REVENDA AND C.CONTATO = OS.CONTATO AND C.CLIENTE = T.CLIENTE
                            AND OS.EMPRESA = F.EMPRESA AND OS.REVENDA = F.REVENDA AND OS.NRO_OS = F.NRO_OS
                            AND T.EMPRESA = F.EMPRESA AND T.REVENDA = F.REVENDA_TITULO AND T.TITULO = F.TITULO AND T.DUPLICATA = F.DUPLICATA
                            AND C.SITUACAO <> 'F' ";
            // With the flag off, only the given revenda counts; with it on, titles from every
            // revenda of the empresa are included.
            if (!filtro.UsaAdiantamentosOutrasRevenda)
                sql += " AND T.REVENDA = :Revenda ";
            // The department list is inserted as literal SQL text, not as a bound parameter, so it
            // is filtered first.
            if (!string.IsNullOrEmpty(filtro.Departamentos))
                sql += $" AND T.DEPARTAMENTO IN ({DepartamentosSeguros(filtro.Departamentos)}) ";

            // SUM over no matching rows yields NULL, which is read as 0 so the subtraction in
            // SaldoAdiantamentos always has a number.
            return DbContext.ObterScalar<decimal?>(sql, filtro) ?? 0;
        }
        private decimal SomaAdiantamentosComprometidos(FiltroAdiantamentosRelatorioAtendimentoModel filtro)
        {
            // Same shape as the OS version, but here the OFI_FORMA_PAGAMENTO row carries the
            // contact directly in F.CONTATO.
            string sql = @"SELECT SUM(F.VALOR) FROM CAC_CONTATO C, OFI_FORMA_PAGAMENTO F, FIN_TITULO T
                        WHERE T.CLIENTE = :Cliente AND T.STATUS IN ('EM', 'PP') AND T.TIPO = 'AD' AND T.EMPRESA = :Empresa 
                            AND C.EMPRESA = F.EMPRESA AND C.REVENDA = F.REVENDA AND C.CONTATO = F.CONTATO AND C.CLIENTE = T.CLIENTE
                            AND T.EMPRESA = F.EMPRESA AND T.REVENDA = F.REVENDA_TITULO AND T.TITULO = F.TITULO AND T.DUPLICATA = F.DUPLICATA
                            AND C.SITUACAO <> 'F' ";
            if (!filtro.UsaAdiantamentosOutrasRevenda)
                sql += " AND T.REVENDA = :Revenda ";
            if (!string.IsNullOrEmpty(filtro.Departamentos))
                sql += $" AND T.DEPARTAMENTO IN ({DepartamentosSeguros(filtro.Departamentos)}) ";

            return DbContext.ObterScalar<decimal?>(sql, filtro) ?? 0;
        }
        private decimal SomaAdiantamentosUtilizados(FiltroAdiantamentosRelatorioAtendimentoModel filtro)
        {
            // Counts VEI_PAGAMENTO amounts drawn from the client's advance titles, limited to
            // payments with SITUACAO 'N' or 'A', negotiations whose APR_GERENCIAL is not 'R', and
            // proposals whose SITUACAO is outside 7, 8 and 9.
            string sql = @"SELECT SUM(VP.VAL_PAGAMENTO) FROM FIN_TITULO TP, VEI_PAGAMENTO VP 
                            INNER JOIN VEI_PROPOSTA PP ON (PP.EMPRESA = VP.EMPRESA AND PP.REVENDA = VP.REVENDA AND PP.PROPOSTA = VP.PROPOSTA)
                            INNER JOIN VEI_NEGOCIACAO VN ON (VN.EMPRESA = VP.EMPRESA AND VN.REVENDA = VP.REVENDA AND VN.PROPOSTA = VP.PROPOSTA AND VN.NEGOCIACAO = VP.NEGOCIACAO)
                            WHERE VP.EMPRESA = TP.EMPRESA AND VP.REVENDA_TITULO = TP.REVENDA AND VP.TITULO = TP.TITULO
                                AND VP.DUPLICATA = TP.DUPLICATA AND VP.CLIENTE = TP.CLIENTE AND VP.TIPO = TP.TIPO
                                AND VN.APR_GERENCIAL NOT IN ('R') AND VP.SITUACAO IN ('N', 'A') AND PP.SITUACAO NOT IN ('7', '8', '9')
                                AND TP.CLIENTE = :Cliente AND TP.STATUS IN ('EM', 'PP') AND TP.TIPO = 'AD' AND TP.EMPRESA = :Empresa ";
            if (!filtro.UsaAdiantamentosOutrasRevenda)
                sql += " AND TP.REVENDA = :Revenda ";
            if (!string.IsNullOrEmpty(filtro.Departamentos))
                sql += $" AND TP.DEPARTAMENTO IN ({DepartamentosSeguros(filtro.Departamentos)}) ";

            return DbContext.ObterScalar<decimal?>(sql, filtro) ?? 0;
        }
        private decimal SomaTitulosPagos(FiltroAdiantamentosRelatorioAtendimentoModel filtro)
        {
            // Sums FIN_TITULO_PAGAMENTO rows joined on the full title key of empresa, revenda,
            // titulo, duplicata, cliente and tipo.
            string sql = @"SELECT SUM(FTP.VAL_PAGAMENTO) FROM FIN_TITULO TP INNER JOIN FIN_TITULO_PAGAMENTO FTP 
                            ON ( FTP.EMPRESA = TP.EMPRESA AND FTP.REVENDA = TP.REVENDA AND FTP.TITULO = TP.TITULO
                                AND FTP.DUPLICATA = TP.DUPLICATA AND FTP.CLIENTE = TP.CLIENTE AND FTP.TIPO = TP.TIPO )  
                        WHERE TP.CLIENTE = :Cliente AND TP.STATUS IN ('EM', 'PP') AND TP.TIPO = 'AD' AND TP.EMPRESA = :Empresa ";
            if (!filtro.UsaAdiantamentosOutrasRevenda)
                sql += " AND TP.REVENDA = :Revenda ";
            if (!string.IsNullOrEmpty(filtro.Departamentos))
                sql += $" AND TP.DEPARTAMENTO IN ({DepartamentosSeguros(filtro.Departamentos)}) ";

            return DbContext.ObterScalar<decimal?>(sql, filtro) ?? 0;
        }
        private decimal SomaTitulosCliente(FiltroAdiantamentosRelatorioAtendimentoModel filtro)
        {
            // Only this total also requires PAGAR_RECEBER = 'P', while the deduction queries do
            // not filter on it.
            string sql = @"SELECT SUM(VAL_TITULO) FROM FIN_TITULO 
                        WHERE CLIENTE = :Cliente AND STATUS IN ('EM', 'PP') AND TIPO = 'AD' AND EMPRESA = :Empresa AND PAGAR_RECEBER = 'P' ";
            if (!filtro.UsaAdiantamentosOutrasRevenda)
                sql += " AND REVENDA = :Revenda ";
            if (!string.IsNullOrEmpty(filtro.Departamentos))
                sql += $" AND DEPARTAMENTO IN ({DepartamentosSeguros(filtro.Departamentos)}) ";

            return DbContext.ObterScalar<decimal?>(sql, filtro) ?? 0;
        }

        private static string DepartamentosSeguros(string departamentos)
        {
            // Splits on commas, trims each part and keeps only tokens that are digits or a
            // single-quoted run of word characters, so "1, 'PC', x;y" becomes "1,'PC'".
            var itens = departamentos.Split(',')
                .Select(d => d.Trim())
                .Where(d => Regex.IsMatch(d, @"^('\w+'|\d+)$"));
            var lista = string.Join(",", itens);
            // If every token is dropped, the result is "NULL", giving IN (NULL), which under SQL
            // rules matches no row.
            return string.IsNullOrEmpty(lista) ? "NULL" : lista;
        }
        
        private bool ConsideraAdiantamentosOutrasRevendas(int empresa, int revenda)
		{
			var sql = @"SELECT USA_AD_OUTRASREVENDAS FROM FIN_PARAMETRO WHERE EMPRESA = :empresa AND REVENDA = :revenda";

			// A NULL result is treated as 'N'.
			var parametro = DbContext.ObterScalar<char?>(sql, new { empresa, revenda }) ?? 'N';

			// Only 'S' enables other revendas; any other character leaves the revenda filter in
			// place.
			return parametro == 'S';
		}
    }
}
