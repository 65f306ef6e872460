/*
 * Builds single-choice pickers over TOY_SUGESTAO rows for one company and resale unit, returning a
 * configured SelRegistro rather than running the query. Both methods narrow the list to one
 * suggestion when sugestao is positive and key the choice numerically on the first column.
 */
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils;

namespace MelveLin.Fabrica.Selrozo.Modulos
{
    public class SelRegistroToySugestaoModulo : BuscaSelRegistro
    {
        /// <summary>
        /// Lists the suggestions of the company and resale unit, highest number first; a sugestao
        /// of 0 or less adds no filter, while 125 appends and TS.SUGESTAO = 125.
        /// </summary>
        public static SelRegistro SelRegistroToySugestao(int empresa, int revenda, int sugestao)
        {
            // Conexao.BancoDados is called before this picker is built; the atendimento variant
            // below builds its picker without this call.
            Conexao.BancoDados();
            // The inner joins show a suggestion only if both its supplier in FAT_CLIENTE and its
            // user in GER_USUARIO exist. Status codes G, I, P and C become words, and any other
            // code is shown as stored. The seven labels in Colunas follow the seven selected
            // columns in order.
            SelRegistro lobjSelRegistro = new SelRegistro
            {
                fCommandText = $@"select TS.SUGESTAO,
                                                 TS.FORNECEDOR,
                                                 FC.NOME as NOME_FORNECEDOR,
                                                 TS.USUARIO,
                                                 GU.NOME as NOME_USUARIO,
                                                 TS.DATA_SUGESTAO,
                                                 case
                                                    when TS.STATUS = 'G' then 'GERADA'
                                                    when TS.STATUS = 'I' then 'IMPRESSA'
                                                    when TS.STATUS = 'P' then 'PROJETADA'
                                                    when TS.STATUS = 'C' then 'CANCELADO'
                                                    else TS.STATUS
                                                 end as status
                                              from TOY_SUGESTAO TS
                                              join FAT_CLIENTE FC on (FC.CLIENTE = TS.FORNECEDOR)
                                              join GER_USUARIO GU on (GU.USUARIO =  TS.USUARIO )
                                             where TS.EMPRESA = {empresa}
                                               and TS.REVENDA = {revenda}
                                                {(sugestao > 0 ? $@"and TS.SUGESTAO = {sugestao}" : "")}
                                               order by TS.SUGESTAO desc",
                Colunas = new string[] { "Sugestão", "Cód.Fornecedor", "Fornecedor",
                                         "Cód.Usuário", "Usuário", "Data", "Status",},
                fChaveTipoString = false,
                fCampoChave = "Sugestão",
                fIndice = 0,
                fMultiplaEscolha = false,
                fSelecionados = "",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ", "
            };
            return lobjSelRegistro;

        }

        /// <summary>
        /// Restricts the list to statuses G and I, so the case needs only those two labels. The
        /// left joins keep a suggestion even when its supplier or user is absent, leaving that name
        /// null, and no order is requested.
        /// </summary>
        public static SelRegistro SelRegistroToySugestaoAtendimentoCliente(int empresa, int revenda, int sugestao)
        {
            // The five labels match the five selected columns, with date and status ahead of the
            // names. Multiple choice is off, and nothing starts selected.
            SelRegistro lobjSelRegistro = new SelRegistro
            {
                fCommandText = $@"select TS.SUGESTAO, 
                                        TS.DATA_SUGESTAO, 
                                        (case when TS.STATUS = 'G' then 'Gerada' 
                                              when TS.STATUS = 'I' then 'Impressa'
                                        end) as STATUS, 
                                        FC.NOME as FORNECEDOR,
                                        GU.NOME as USUARIO 
                                   from TOY_SUGESTAO TS
                                   left join FAT_CLIENTE FC on(FC.CLIENTE = TS.FORNECEDOR) 
                                   left join GER_USUARIO GU on(GU.USUARIO = TS.USUARIO)
                                  where TS.EMPRESA = {empresa}
                                    and TS.REVENDA = {revenda}
                                    and TS.STATUS in ('G','I') 
                                                {(sugestao > 0 ? $@"and TS.SUGESTAO = {sugestao}" : "")}",
                Colunas = new string[] { "Sugestão", "Dta Sugestão", "Status",
                                         "Fornecedor", "Usuario" },
                fChaveTipoString = false,
                fCampoChave = "SUGESTAO",
                fIndice = 0,
                fMultiplaEscolha = false,
                fSelecionados = "",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ", "
            };
            return lobjSelRegistro;
        }
    }
}
