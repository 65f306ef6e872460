/*
 * Builds and returns a list of menu entries for the user-registration module. Each entry is a
 * MenuUsuario made from five strings: a code, a parent code, a caption, an empty string, and
 * "MelveLinPrincipal". Most entries are written directly into a collection initializer, and two
 * are added afterwards only when the instance checks projetoP718Ativo() and TeleAtendimentoAtivo()
 * return false. No field is read or written, so the only inputs besides the literals are the
 * results of those two calls at the moment the method runs.
 */
using MelveLin.DTO.Models.Geral.Cadastro.Usuarios;
using MelveLin.ExceptionManager;
using Newtonsoft.Json.Linq;
using MelveLin.Utils;
using Newtonsoft.Json;

namespace MelveLin.Geral.Modulos.Cadastro.Usuarios
{
    public partial class UsuariosModulo : Infra.Modulos.BaseModulo
    {
        #region "Métodos auxiliares"

        /// <summary>
        /// Returns a new list on each call: the fixed entries in the order they are written, then
        /// up to two conditional entries at the end. The list is built locally and no reference to
        /// it is kept, so a caller that adds or removes items changes only its own copy, and later
        /// calls start from the same fixed contents. No filtering, sorting or deduplication happens
        /// here, so callers get the entries exactly as listed.
        /// </summary>
        private List<MenuUsuario> ObterMenusBloqueadosApollo()
        {
            // Codes and parent codes are strings, so nothing here parses or range-checks them:
            // "-10000" and "-1000" are kept as text, and a parent code need not appear as a code
            // elsewhere in the list (for example "10000" is a parent here but not an entry). An
            // empty parent string marks an entry with no parent, such as "970000" Dashboards,
            // whose children "970001" and "970002" point back to it. Many entries share the
            // caption "-" and differ only by code and parent. Some codes occur more than once:
            // "40006", "240002", "270000", "202000", "268999" and "108000" each repeat, and
            // "40003", "40005" and "40007" appear once with an empty parent and once with a parent
            // ("40002", "40004", "40006"). Any lookup keyed by code alone must tolerate these
            // repeats and the differing parents.
            List<MenuUsuario> arrayBloqueados = new List<MenuUsuario>()
            {
            new MenuUsuario("11000", "10000", "Ambiente", "", "MelveLinPrincipal"),
            new MenuUsuario("12000", "10000", "Login", "", "MelveLinPrincipal"),
            new MenuUsuario("13000", "10000", "Menu Atalho", "", "MelveLinPrincipal"),
            new MenuUsuario("14000", "10000", "Senha", "", "MelveLinPrincipal"),
            new MenuUsuario("19000", "10000", "Sair", "", "MelveLinPrincipal"),
            new MenuUsuario("45040", "45010", "Sair", "", "MelveLinPrincipal"),
            new MenuUsuario("970000", "", "Dashboards", "", "MelveLinPrincipal"),
            new MenuUsuario("970001", "970000", "Dashboard", "", "MelveLinPrincipal"),
            new MenuUsuario("970002", "970000", "Parametros Dashboard", "", "MelveLinPrincipal"),
            new MenuUsuario("980000", "", "Janela", "", "MelveLinPrincipal"),
            new MenuUsuario("982000", "980000", "Cascata", "", "MelveLinPrincipal"),
            new MenuUsuario("983000", "980000", "Lado a Lado", "", "MelveLinPrincipal"),
            new MenuUsuario("984000", "980000", "Fechar Todas", "", "MelveLinPrincipal"),
            new MenuUsuario("990000", "", "Ajuda", "", "MelveLinPrincipal"),
            new MenuUsuario("999000", "990000", "Sobre", "", "MelveLinPrincipal"),
            new MenuUsuario("990020", "990000", "Manual", "", "MelveLinPrincipal"),
            new MenuUsuario("14500", "10000", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("15500", "10000", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("16500", "10000", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("17500", "10000", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("18015", "10000", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("18199", "10000", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("18300", "10000", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("18900", "10000", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("20850", "20000", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("20860", "20000", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("30700", "30000", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("40260", "40240", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("40350", "40330", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("40351", "40340", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("40570", "40500", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("41135", "41100", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("41145", "41100", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("41235", "41200", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("41245", "41200", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("41335", "41300", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("41341", "41300", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("41353", "41350", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("41355", "41350", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("41357", "41350", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("41367", "41350", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("41370", "41350", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("41375", "41300", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("41435", "41400", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("41445", "41400", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("41451", "41400", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("41455", "41452", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("41535", "41500", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("41545", "41500", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("41548", "41500", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("41575", "41500", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("41585", "41500", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("41595", "40004", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("41790", "40004", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("41875", "41800", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("42754", "42000", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("42820", "42800", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("43799", "40002", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("44490", "44480", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("44587", "44500", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("44679", "44669", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("44695", "44600", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("44798", "44700", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("44823", "44546", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("45138", "45110", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("45188", "45160", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("45278", "45260", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("45849", "40006", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("45885", "45850", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("45899", "40006", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("47850", "47000", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("48490", "48400", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("49295", "49200", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("57000", "50000", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("60600", "60000", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("70560", "70500", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("70588", "70580", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("70900", "70000", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("71230", "71200", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("71250", "71200", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("71300", "70000", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("71480", "71400", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("84270", "84200", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("86120", "86100", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("86500", "80000", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("88500", "80000", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("89905", "80000", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("91150", "91000", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("91640", "91600", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("91700", "91000", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("95200", "95000", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("96541", "96500", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("98000", "90000", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("240897", "240850", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("241253", "241200", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("244980", "240002", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("250470", "250410", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("254980", "250002", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("268999", "260000", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("270499", "270000", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("301390", "301000", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("301440", "301000", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("304500", "304000", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("304900", "300000", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("307900", "300000", "-", "", "MelveLinPrincipal"),
            new MenuUsuario("620099", "620000", "-", "", "MelveLinPrincipal"),


            new MenuUsuario("40000", "", "Fábrica", "", "MelveLinPrincipal"),

            new MenuUsuario("40001", "", "Fábrica", "", "MelveLinPrincipal"),

            new MenuUsuario("40002", "", "Fábrica FORD", "", "MelveLinPrincipal"),

            new MenuUsuario("40003", "", "Fábrica FORD", "", "MelveLinPrincipal"),

            new MenuUsuario("40004", "", "Fábrica GM", "", "MelveLinPrincipal"),

            new MenuUsuario("40005", "", "Fábrica GM", "", "MelveLinPrincipal"),

            new MenuUsuario("40006", "", "Fábrica VW", "", "MelveLinPrincipal"),

            new MenuUsuario("40007", "", "Fábrica VW", "", "MelveLinPrincipal"),

            new MenuUsuario("230002", "", "Fábrica RENNOTIA", "", "MelveLinPrincipal"),

            new MenuUsuario("240002", "", "Fábrica Ralretor", "", "MelveLinPrincipal"),

            new MenuUsuario("250002", "", "Fábrica H-D", "", "MelveLinPrincipal"),

            new MenuUsuario("270000", "", "Fábrica Selrozo", "", "MelveLinPrincipal"),

            new MenuUsuario("320000", "", "Fábrica Braritia", "", "MelveLinPrincipal"),

            new MenuUsuario("108000", "100000", "Fábrica", "", "MelveLinPrincipal"),

            new MenuUsuario("20090", "20050", "R.S.E. - VW", "", "MelveLinPrincipal"),

            new MenuUsuario("40006", "", "Fábrica VW", "", "MelveLinPrincipal"),

            new MenuUsuario("40007", "40006", "Fábrica VW", "", "MelveLinPrincipal"),

            new MenuUsuario("45009", "", "Integração VW", "", "MelveLinPrincipal"),

            new MenuUsuario("45107", "45102", "Pedidos Recebidos VW", "", "MelveLinPrincipal"),

            new MenuUsuario("45129", "45110", "Pedidos Recebidos da VW", "", "MelveLinPrincipal"),

            new MenuUsuario("45149", "45140", "Pedidos Recebidos da VW", "", "MelveLinPrincipal"),

            new MenuUsuario("45179", "45160", "Pedidos Recebidos da VW", "", "MelveLinPrincipal"),

            new MenuUsuario("108500", "108000", "VW", "", "MelveLinPrincipal"),

            new MenuUsuario("610000", "", "RSE VW", "", "MelveLinPrincipal"),

            new MenuUsuario("82216", "82200", "Classificação Estoque Selrozo", "", "MelveLinPrincipal"),

            new MenuUsuario("93920", "93000", "Ciclo Selrozo", "", "MelveLinPrincipal"),

            new MenuUsuario("102090", "102000", "Analise Produtividade/Eficiência Selrozo", "", "MelveLinPrincipal"),

            new MenuUsuario("102100", "102000", "Geração KPI DUO TEC - Selrozo", "", "MelveLinPrincipal"),

            new MenuUsuario("102140", "102000", "Indic.Perf.Com.-TSM Selrozo - OFIC0801", "", "MelveLinPrincipal"),

            new MenuUsuario("108800", "108000", "Selrozo", "", "MelveLinPrincipal"),

            new MenuUsuario("108815", "108800", "TSM - Selrozo", "", "MelveLinPrincipal"),

            new MenuUsuario("270000", "", "Fábrica Selrozo", "", "MelveLinPrincipal"),

            new MenuUsuario("270001", "270000", "Fábrica Selrozo", "", "MelveLinPrincipal"),

            new MenuUsuario("270003", "270002", "Baixa Títulos a Receber da Selrozo", "", "MelveLinPrincipal"),

            new MenuUsuario("280006", "280000", "LEADS SELROZO", "", "MelveLinPrincipal"),

            new MenuUsuario("108270", "108000", "Ralretor", "", "MelveLinPrincipal"),

            new MenuUsuario("240002", "", "Fábrica Ralretor", "", "MelveLinPrincipal"),

            new MenuUsuario("240003", "240002", "Fábrica Ralretor", "", "MelveLinPrincipal"),

            new MenuUsuario("40003", "40002", "Fábrica FORD", "", "MelveLinPrincipal"),

            new MenuUsuario("43712", "43710", "Download Ford Fácil", "", "MelveLinPrincipal"),

            new MenuUsuario("60212", "60200", "Conciliação Financeira AutoBusca Ford", "", "MelveLinPrincipal"),

            new MenuUsuario("96500", "90000", "Ford Fácil Direto", "", "MelveLinPrincipal"),

            new MenuUsuario("96600", "90000", "Ford SEIS", "", "MelveLinPrincipal"),

            new MenuUsuario("96650", "96600", "Sincroniza Ford SEIS", "", "MelveLinPrincipal"),

            new MenuUsuario("108700", "108000", "Ford", "", "MelveLinPrincipal"),

            new MenuUsuario("108720", "108700", "Controle de Horas Ford (MKL-S-18A)", "", "MelveLinPrincipal"),

            new MenuUsuario("44515", "40000", "Drabetix", "", "MelveLinPrincipal"),

            new MenuUsuario("44534", "44518", "MIR Drabetix", "", "MelveLinPrincipal"),

            new MenuUsuario("44541", "44516", "Inconsistências Drabetix DI", "", "MelveLinPrincipal"),

            new MenuUsuario("99125", "99000", "Preço E-Commerce Drabetix", "", "MelveLinPrincipal"),

            new MenuUsuario("108950", "108000", "Drabetix", "", "MelveLinPrincipal"),

            new MenuUsuario("40004", "", "Fábrica GM", "", "MelveLinPrincipal"),

            new MenuUsuario("40005", "40004", "Fábrica GM", "", "MelveLinPrincipal"),

            new MenuUsuario("41192", "41190", "Bolsa de Peças GM", "", "MelveLinPrincipal"),

            new MenuUsuario("41196", "41190", "Gera Arquivo The GM Card", "", "MelveLinPrincipal"),

            new MenuUsuario("108280", "108000", "GM", "", "MelveLinPrincipal"),

            new MenuUsuario("44900", "40000", "Volvo", "", "MelveLinPrincipal"),

            new MenuUsuario("108600", "108000", "Volvo", "", "MelveLinPrincipal"),

            new MenuUsuario("108610", "108600", "Círculo de Excelência Volvo", "", "MelveLinPrincipal"),

            new MenuUsuario("44500", "40000", "Mitsubishi", "", "MelveLinPrincipal"),

            new MenuUsuario("108450", "108000", "Mitsubishi", "", "MelveLinPrincipal"),

            new MenuUsuario("44700", "40000", "Suzuki", "", "MelveLinPrincipal"),

            new MenuUsuario("108425", "108000", "Mercedes-Benz", "", "MelveLinPrincipal"),

            new MenuUsuario("40283", "40000", "Obvavex", "", "MelveLinPrincipal"),

            new MenuUsuario("101000", "100000", "Financeiro", "", "MelveLinPrincipal"),

            new MenuUsuario("102000", "100000", "Oficina", "", "MelveLinPrincipal"),

            new MenuUsuario("103000", "100000", "Faturamento", "", "MelveLinPrincipal"),

            new MenuUsuario("104000", "100000", "Veículos", "", "MelveLinPrincipal"),

            new MenuUsuario("105000", "100000", "CRM", "", "MelveLinPrincipal"),

            new MenuUsuario("106000", "100000", "Contabilidade", "", "MelveLinPrincipal"),

            new MenuUsuario("107000", "100000", "Peças", "", "MelveLinPrincipal"),

            new MenuUsuario("108000", "100000", "Fábrica", "", "MelveLinPrincipal"),

            new MenuUsuario("109000", "100000", "Cadastros", "", "MelveLinPrincipal"),

            new MenuUsuario("110000", "100000", "Parceiros", "", "MelveLinPrincipal"),

            new MenuUsuario("280000", "", "MelveLin Vendas", "", "MelveLinPrincipal"),

            new MenuUsuario("202000", "200000", "Relatórios", "", "MelveLinPrincipal"),

            new MenuUsuario("200100", "200000", "Contratos", "", "MelveLinPrincipal"),

            new MenuUsuario("201000", "200000", "Comissões", "", "MelveLinPrincipal"),

            new MenuUsuario("202000", "200000", "Relatórios", "", "MelveLinPrincipal"),

            new MenuUsuario("203000", "200000", "Interfaces Administradora", "", "MelveLinPrincipal"),

            new MenuUsuario("204000", "200000", "Cadastros", "", "MelveLinPrincipal"),

            new MenuUsuario("204995", "200000", "Parâmetros", "", "MelveLinPrincipal"),

            new MenuUsuario("600010", "600000", "Ajuste de Quantidade/Custo", "", "MelveLinPrincipal"),

            new MenuUsuario("600050", "600000", "Requisições", "", "MelveLinPrincipal"),

            new MenuUsuario("600100", "600000", "Cadastro", "", "MelveLinPrincipal"),

            new MenuUsuario("600300", "600000", "Relatórios", "", "MelveLinPrincipal"),

            new MenuUsuario("301000", "300000", "Movimentação", "", "MelveLinPrincipal"),

            new MenuUsuario("302000", "300000", "Cálculo", "", "MelveLinPrincipal"),

            new MenuUsuario("303000", "300000", "Integração", "", "MelveLinPrincipal"),

            new MenuUsuario("304000", "300000", "Relatórios", "", "MelveLinPrincipal"),

            new MenuUsuario("305000", "300000", "Agenda de Manutenção", "", "MelveLinPrincipal"),

            new MenuUsuario("306000", "300000", "Projetos", "", "MelveLinPrincipal"),

            new MenuUsuario("307000", "300000", "Seguros", "", "MelveLinPrincipal"),

            new MenuUsuario("308000", "300000", "Cadastros", "", "MelveLinPrincipal"),

            new MenuUsuario("309000", "300000", "Parâmetros", "", "MelveLinPrincipal"),

            new MenuUsuario("309010", "300000", "Máscara", "", "MelveLinPrincipal"),

            new MenuUsuario("620002", "620000", "Gestão de Materiais de Consumo", "", "MelveLinPrincipal"),

            new MenuUsuario("620050", "620000", "Ajuste de Quantidades", "", "MelveLinPrincipal"),

            new MenuUsuario("620080", "620000", "Sugestão de Compra", "", "MelveLinPrincipal"),

            new MenuUsuario("620100", "620000", "Cadastro", "", "MelveLinPrincipal"),

            new MenuUsuario("629000", "620000", "Parâmetros", "", "MelveLinPrincipal"),

            new MenuUsuario("261000", "260000", "Peças", "", "MelveLinPrincipal"),

            new MenuUsuario("262000", "260000", "Montagem de Arquivos", "", "MelveLinPrincipal"),

            new MenuUsuario("263000", "260000", "Processamento de Arquivos", "", "MelveLinPrincipal"),

            new MenuUsuario("268999", "260000", "-", "", "MelveLinPrincipal"),

            new MenuUsuario("269000", "260000", "Cadastros", "", "MelveLinPrincipal"),

            new MenuUsuario("220100", "220003", "Cadastros", "", "MelveLinPrincipal"),

            new MenuUsuario("220200", "220003", "Parâmetros", "", "MelveLinPrincipal"),

            new MenuUsuario("220300", "220003", "Propostas", "", "MelveLinPrincipal"),

            new MenuUsuario("220400", "220003", "Contratos", "", "MelveLinPrincipal"),

            new MenuUsuario("220470", "220003", "Consultas", "", "MelveLinPrincipal"),

            new MenuUsuario("220500", "220003", "Relatórios", "", "MelveLinPrincipal"),

            new MenuUsuario("55100", "49998", "Apuração ICMS / IPI", "", "MelveLinPrincipal"),

            new MenuUsuario("55300", "49998", "Livro Entradas", "", "MelveLinPrincipal"),

            new MenuUsuario("55400", "49998", "Livro ISSQN", "", "MelveLinPrincipal"),

            new MenuUsuario("55500", "49998", "Livro Saídas", "", "MelveLinPrincipal"),

            new MenuUsuario("55600", "49998", "Sintegra", "", "MelveLinPrincipal"),

            new MenuUsuario("55700", "49998", "Relatórios Fiscais", "", "MelveLinPrincipal"),

            new MenuUsuario("55800", "49998", "Termos Abertura e Fechamento", "", "MelveLinPrincipal"),

            new MenuUsuario("55850", "49998", "Notas Fiscais Eletrônicas", "", "MelveLinPrincipal"),

            new MenuUsuario("59000", "", "SPED Contábil", "", "MelveLinPrincipal"),

            new MenuUsuario("60110", "60000", "Frente de Caixa", "", "MelveLinPrincipal"),

            new MenuUsuario("69999", "60000", "FRENTE DE CAIXA", "", "MelveLinPrincipal"),

            new MenuUsuario("960000", "", "Geral", "", "MelveLinPrincipal"),

            new MenuUsuario("-10000", "", "Customizações", "", "MelveLinPrincipal"),

            new MenuUsuario("-1000", "", "Customizações", "", "MelveLinPrincipal"),

            new MenuUsuario("290000", "", "AUTOSHOP", "", "MelveLinPrincipal"),

            new MenuUsuario("975000", "", "Importação Genérica", "", "MelveLinPrincipal"),

            new MenuUsuario("975001", "", "Cadastro de Layout", "", "MelveLinPrincipal"),

            new MenuUsuario("60221", "60200", "Fluxo de Caixa 2.0", "", "MelveLinPrincipal"),

            new MenuUsuario("82209", "82200", "Consulta / Lista Tempo Consumo Estoque", "", "MelveLinPrincipal"),

            new MenuUsuario("82215", "82200", "Relatório de Itens ref. a Curva AJ", "", "MelveLinPrincipal"),

            new MenuUsuario("82217", "82200", "Projeção Sugestão de Compra em Pedido", "", "MelveLinPrincipal"),

            new MenuUsuario("82250", "82200", "Ferramenta de Gestão de Acessórios", "", "MelveLinPrincipal"),

            new MenuUsuario("82201", "82200", "Classe SubClasse", "", "MelveLinPrincipal"),

            new MenuUsuario("82202", "82200", "Classe Especial", "", "MelveLinPrincipal"),

            new MenuUsuario("82203", "82200", "Classe Inatividade", "", "MelveLinPrincipal"),

            new MenuUsuario("82204", "82200", "Classe SubClasse SCC SSD", "", "MelveLinPrincipal"),

            new MenuUsuario("82205", "82200", "Matriz Classe SubClasse", "", "MelveLinPrincipal"),

            new MenuUsuario("82206", "82200", "Item Classe Especial", "", "MelveLinPrincipal"),

            new MenuUsuario("82207", "82200", "Fornecedor Tempo Entrega", "", "MelveLinPrincipal"),

            new MenuUsuario("82208", "82200", "Verificação Política de Estocagem", "", "MelveLinPrincipal"),

            new MenuUsuario("82210", "82200", "Sugestão de Compra", "", "MelveLinPrincipal"),

            new MenuUsuario("82212", "82200", "Templates de Arquivos", "", "MelveLinPrincipal"),

            new MenuUsuario("82213", "82200", "Planilha Estoque (24 Semanas)", "", "MelveLinPrincipal"),

            new MenuUsuario("82214", "82200", "Planilha Estoque (Taxa de Serviço)", "", "MelveLinPrincipal"),

            new MenuUsuario("82218", "82200", "Planilha Estoque Estudo e Matriz", "", "MelveLinPrincipal"),

            new MenuUsuario("82219", "82200", "S/R - Atendimento Imediato", "", "MelveLinPrincipal"),

            new MenuUsuario("82200", "82000", "Curva AJ", "", "MelveLinPrincipal"),

            new MenuUsuario("18062", "18060", "Análise da Oficina (EIS)", "", "MelveLinPrincipal"),

            new MenuUsuario("18063", "18060", "Análise Contábil (EIS)", "", "MelveLinPrincipal"),

            new MenuUsuario("18065", "18063", "Consulta", "", "MelveLinPrincipal"),

            new MenuUsuario("18067", "18063", "Manutenção", "", "MelveLinPrincipal"),

            new MenuUsuario("18064", "18060", "Análise de Peças (EIS)", "", "MelveLinPrincipal"),

            new MenuUsuario("18066", "18060", "Análise Faturamento/Financeiro", "", "MelveLinPrincipal"),

            new MenuUsuario("18068", "18060", "Pós-Vendas (EIS)", "", "MelveLinPrincipal"),

            new MenuUsuario("18069", "18060", "Análise de Indicadores (EIS)", "", "MelveLinPrincipal"),

            new MenuUsuario("18070", "18060", "Score Pós-Vendas (EIS)", "", "MelveLinPrincipal"),

            new MenuUsuario("18075", "18060", "Controle de Agendamento(CRM Plus)", "", "MelveLinPrincipal"),

            new MenuUsuario("18077", "18075", "Consulta Análise de Agendamentos", "", "MelveLinPrincipal"),

            new MenuUsuario("18079", "18075", "Consulta Performance de Agendamentos", "", "MelveLinPrincipal"),

            new MenuUsuario("18083", "18060", "Dealer Qualification (CRM Plus)", "", "MelveLinPrincipal"),

            new MenuUsuario("18084", "18083", "Indicadores D.Q. (CRM Plus)", "", "MelveLinPrincipal"),

            new MenuUsuario("18085", "18083", "Gera Arq. Venda Peças D.Q. (CRM Plus)", "", "MelveLinPrincipal"),

            new MenuUsuario("18090", "18060", "Ação Corretiva", "", "MelveLinPrincipal"),

            new MenuUsuario("18091", "18090", "Consulta Ação Corretiva", "", "MelveLinPrincipal"),

            new MenuUsuario("18092", "18090", "Resumo de Resultados", "", "MelveLinPrincipal"),

            new MenuUsuario("18093", "18090", "Estatística de Ações Corretivas", "", "MelveLinPrincipal"),

            new MenuUsuario("18080", "18060", "Fluxo de Loja", "", "MelveLinPrincipal"),

            new MenuUsuario("18081", "18080", "Estatística de Fluxo X Aproveitamento", "", "MelveLinPrincipal"),

            new MenuUsuario("18082", "18080", "Fluxo por Horário", "", "MelveLinPrincipal"),

            new MenuUsuario("52315", "52000", "Notas Importadas com erro BELRORIX", "", "MelveLinPrincipal"),

            new MenuUsuario("20830", "20000", "Pesquisa ISC", "", "MelveLinPrincipal"),

            new MenuUsuario("20831", "20000", "Pesquisa APS", "", "MelveLinPrincipal"),

            new MenuUsuario("20832", "20000", "REGISTRO DE PESQUISA APS", "", "MelveLinPrincipal"),

            new MenuUsuario("20835", "20000", "Revalidacao", "", "MelveLinPrincipal"),

            new MenuUsuario("40210", "40200", "Importação Arquivo Fenabrave", "", "MelveLinPrincipal"),

            new MenuUsuario("40200", "40100", "Veículos", "", "MelveLinPrincipal"),

            new MenuUsuario("83501", "83500", "Cadastro Layout de Etiquetas", "", "MelveLinPrincipal"),





            };

            // Evaluated after the initializer, so this entry, when added, follows every fixed
            // entry. If projetoP718Ativo() returns true, "99217" (parent "99200") is left out and
            // the result holds only the fixed entries plus, at most, the tele-service entry below.
            if (!this.projetoP718Ativo())
                arrayBloqueados.Add(new MenuUsuario("99217", "99200", "Consulta Veículos via VMF", "", "MelveLinPrincipal"));

            // Checked independently of the previous condition, so the two additions can occur in
            // any combination. If both checks return false, the list ends with "99217" followed by
            // "310002". If only this one returns false, "310002" is the last entry. If both return
            // true, nothing is appended and the list holds just the fixed entries.
            if (!this.TeleAtendimentoAtivo())
            {
                // Uses the same empty fourth argument and "MelveLinPrincipal" last argument as
                // every fixed entry, so it has the same form as the others. Its parent "310000"
                // does not appear as a code in the fixed list.
                arrayBloqueados.Add(new MenuUsuario("310002", "310000", "Tele atendimento", "", "MelveLinPrincipal"));
            }

            // Returns the local list itself rather than a copy. Because it is created anew on each
            // call, this does not expose shared state. The result is never null and never empty,
            // since the initializer always supplies entries whatever the two checks return.
            return arrayBloqueados;
        }
        #endregion
    }
}
