/*
 * Reads and maintains the letter texts stored per company in CAC_TEXTO_CARTA, and builds a picker
 * over them. Reads share one SELECT whose aliases match the model's property names, so DbContext
 * can map each row to CacTextoCartaModel. After each write, _funcoesGerais.GravaLogAlteracao
 * records the change under the key "empresa-code" with operation "I", "A" or "E". Update and
 * delete load the current row first, so the log receives the state before the change. Insert
 * passes the new model as both states.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.CRM;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Utils.CNPComponentes;
using System.Data.Common;

namespace MelveLin.CRM.Modulo
{
    public class CacTextoCartaModulo : BaseModulo
    {
        private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();
        /// <summary>
        /// Shared column list that callers extend with their own WHERE and ORDER BY, which is why
        /// it ends with a trailing space.
        /// </summary>
        private static string GetSelectString()
        {
            return $@"select EMPRESA as Empresa,
                            TEXTO_CARTA as TextoCarta,
                            NOME_CARTA as NomeCarta,
                            TEXTO as Texto
                       from CAC_TEXTO_CARTA ";
        }

        public List<CacTextoCartaModel> GetTextoCarta(Int32 empresa)
        {
            var sql = $@"{GetSelectString()} where EMPRESA = {empresa} order by TEXTO_CARTA";
            List<CacTextoCartaModel> textoCartaModels = DbContext.ObterLista<CacTextoCartaModel>(sql, populaCamposControlavelAlteracao: true);
            // Normalizes Windows line breaks so callers see LF only, e.g. "Linha1\r\nLinha2"
            // becomes "Linha1\nLinha2". Rows whose Texto is null are left as they are.
            foreach (CacTextoCartaModel textoCarta in textoCartaModels)
            {
                if (textoCarta.Texto != null && textoCarta.Texto.Contains("\r\n"))
                {
                    textoCarta.Texto = textoCarta.Texto.Replace("\r\n", "\n");
                }
            }
            return textoCartaModels;
        }

        public void PostTextoCarta(CacTextoCartaModel texto)
        {
            var sql = $@"insert into CAC_TEXTO_CARTA ( EMPRESA , TEXTO_CARTA , NOME_CARTA , TEXTO ) values ( :Empresa , :TextoCarta , :NomeCarta , :Texto )";
            DbContext.Execute(sql,texto, populaCamposControlavelAlteracao: true);
            _funcoesGerais.GravaLogAlteracao(texto.Empresa, 1,"I", "CAC_TEXTO_CARTA", $"{texto.Empresa}-{texto.TextoCarta}", texto, texto);
        }

        public void PutTextoCarta(CacTextoCartaModel texto, int textoCartaAntigo)
        {
            // Loaded before the update runs, because reading afterwards would log the new values
            // as the old ones. The letter code itself may also change in the update.
            var textoAntigo = DbContext.Obter<CacTextoCartaModel>($@"{GetSelectString()} where EMPRESA = {texto.Empresa} and TEXTO_CARTA = {textoCartaAntigo}");
            // SET takes the new code from the model while WHERE matches textoCartaAntigo, which
            // lets a letter be renumbered in place.
            var sql = $@"update CAC_TEXTO_CARTA set
                            TEXTO_CARTA = :TextoCarta,
                            NOME_CARTA = :NomeCarta, 
                            TEXTO = :Texto
                            where EMPRESA = :Empresa and TEXTO_CARTA = {textoCartaAntigo}";
            DbContext.Execute(sql, texto, populaCamposControlavelAlteracao: true);
            // Logged under the new code, with the row read before the update as the old state and
            // the model as the new one.
            _funcoesGerais.GravaLogAlteracao(texto.Empresa, 1,"A", "CAC_TEXTO_CARTA", $"{texto.Empresa}-{texto.TextoCarta}", textoAntigo, texto);
        }

        public void DeleteTextoCarta(int empresa, int textoCarta)
        {
            // Captured before deleting because the row no longer exists afterwards. The log
            // receives it as both the old and the new state.
            var textoAntigo = DbContext.Obter<CacTextoCartaModel>($@"{GetSelectString()} where EMPRESA = {empresa} and TEXTO_CARTA = {textoCarta}");
            var sql = "delete from CAC_TEXTO_CARTA where EMPRESA = " + empresa + " and TEXTO_CARTA = " + textoCarta;
            DbContext.Execute(sql, populaCamposControlavelAlteracao: true);
            _funcoesGerais.GravaLogAlteracao(empresa, 1,"E", "CAC_TEXTO_CARTA", $"{empresa}-{textoCarta}", textoAntigo, textoAntigo);
        }

        public bool VerificaBanco(int empresa, int textoCarta)
        {
            var sql = @"select EMPRESA as Empresa,
                                  TEXTO_CARTA as TextoCarta,
                                  NOME_CARTA  as NomeCarta,
                                  TEXTO       as Texto
                                  from CAC_TEXTO_CARTA where EMPRESA = " + empresa + " and TEXTO_CARTA = " + textoCarta;
            // True when Obter returns a row for this company and code pair.
            return DbContext.Obter<CacTextoCartaModel>(sql) != null;
        }

        public static SelRegistro SelRegistroTextoCarta(SelRegistroTextoCartaRequest filtro)
        {
            var selTextoCarta = new SelRegistro();
            // Keys are handled as strings in this picker, and it lists code and name for the
            // company ordered by code.
            selTextoCarta.fChaveTipoString = true;
            selTextoCarta.fCampoChave = "Cód.";
            selTextoCarta.fCampoDescricao = "Texto Carta";
            selTextoCarta.fCommandText = $@" Select TEXTO_CARTA, NOME_CARTA from CAC_TEXTO_CARTA where EMPRESA = {filtro.Empresa} order by TEXTO_CARTA";
            selTextoCarta.Colunas = new String[] { "Cód.", "Texto Carta" };

            selTextoCarta.fIndice = 0;
            selTextoCarta.fMultiplaEscolha = filtro.MultiplaEscolha;
            selTextoCarta.fSelecionados = filtro.Selecionados;
            // execute() runs fCommandText with the settings above, and the populated picker is
            // returned to the caller.
            selTextoCarta.execute();
            return selTextoCarta;
        }
    }
}
