/*
 * Maintains the OFI_NECESSIDADE_ESPECIAL table of special needs: listing, insert, update and
 * delete, plus lookups by vehicle chassis and two configured record pickers. Insert, update and
 * delete each write a change-log entry through FuncoesGerais after the SQL runs, tagged "I", "A"
 * and "E". Update and delete first read the current row with the shared select text so the log can
 * hold the values before the change.
 */
using System.Collections.Generic;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using RestSharp.Extensions;

namespace MelveLin.Oficina.Modulo
{
    public class OfiNecessidadeEspecialModulo: BaseModulo, IOfiNecessidadeEspecialModulo
    {
        private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();
        public List<OfiNecessidadeEspecialModel> GetOfiNecessidadeEspecial()
        {

            var selectSql = GetSelectString()
                            + " ORDER BY NECESSIDADE_ESPECIAL";

            return DbContext.ObterLista<OfiNecessidadeEspecialModel>(selectSql);
        }

        /// <summary>
        /// Shared column list, reused by the list, the reads before update and delete, and the
        /// second picker.
        /// </summary>
        public string GetSelectString()
        {
            return "SELECT NECESSIDADE_ESPECIAL AS NecessidadeEspecial, \r\n                    DES_NECESSIDADE_ESPECIAL AS DesNecessidadeEspecial\r\n                    FROM OFI_NECESSIDADE_ESPECIAL";
        }

        public void InsertOfiNecessidadeEspecial(OfiNecessidadeEspecialModel model)
        {
            var sql =
                @"INSERT INTO OFI_NECESSIDADE_ESPECIAL (NECESSIDADE_ESPECIAL, DES_NECESSIDADE_ESPECIAL) VALUES (:NecessidadeEspecial, :DesNecessidadeEspecial)";

            DbContext.Execute(sql, model, null, true, false);
            _funcoesGerais.GravaLogAlteracao(1, 1, "I", "OFI_NECESSIDADE_ESPECIAL", model.NecessidadeEspecial.ToString(), model, model);
        }

        public void UpdateOfiNecessidadeEspecial(OfiNecessidadeEspecialModel model, int necessidadeOriginal)
        {
            // The row is read by its old key before the update, because the update may change
            // NECESSIDADE_ESPECIAL itself.
            var modelOriginal = DbContext.Obter<OfiNecessidadeEspecialModel>(GetSelectString() + " where NECESSIDADE_ESPECIAL = :necessidadeOriginal", new { necessidadeOriginal });

            var sql =
                @"UPDATE OFI_NECESSIDADE_ESPECIAL SET NECESSIDADE_ESPECIAL = :NecessidadeEspecial, DES_NECESSIDADE_ESPECIAL = :DesNecessidadeEspecial WHERE NECESSIDADE_ESPECIAL = :necessidadeOriginal ";

            // The WHERE uses necessidadeOriginal and SET writes the new key, so a record can be
            // renumbered; the log keeps the old row and the new model.
            DbContext.Execute(sql, new { model.NecessidadeEspecial, model.DesNecessidadeEspecial, necessidadeOriginal });
            _funcoesGerais.GravaLogAlteracao(1, 1, "A", "OFI_NECESSIDADE_ESPECIAL", model.NecessidadeEspecial.ToString(), modelOriginal, model);
        }

        public void DeleteOfiNecessidadeEspecial(int necessidadeEspecial)
        {
            // The row is read before deletion so its values can still go into the log.
            var modelOriginal = DbContext.Obter<OfiNecessidadeEspecialModel>(GetSelectString() + " where NECESSIDADE_ESPECIAL = :necessidadeEspecial", new { necessidadeEspecial });

            var sql =
                @"DELETE OFI_NECESSIDADE_ESPECIAL WHERE NECESSIDADE_ESPECIAL = :necessidadeEspecial";

            DbContext.Execute(sql, new { necessidadeEspecial });
            // The deleted row is passed as both old and new values.
            _funcoesGerais.GravaLogAlteracao(1, 1, "E", "OFI_NECESSIDADE_ESPECIAL", necessidadeEspecial.ToString(), modelOriginal, modelOriginal);
        }

        /// <summary>
        /// Lists the needs attached to a chassis by joining OFI_FICHA_NECESSIDADE to the
        /// description table.
        /// </summary>
        public List<OfiNecessidadeEspecialModel> RetornaDescricaoNecessidadeVeiculo(string chassi)
        {
            var sql =
                @" SELECT N.NECESSIDADE_ESPECIAL NecessidadeEspecial, N.DES_NECESSIDADE_ESPECIAL DesNecessidadeEspecial"
                + " FROM OFI_FICHA_NECESSIDADE F, OFI_NECESSIDADE_ESPECIAL N"
                +    " WHERE F.NECESSIDADE_ESPECIAL = N.NECESSIDADE_ESPECIAL"
                +      " AND F.CHASSI   = :chassi";

            return DbContext.ObterLista<OfiNecessidadeEspecialModel>(sql, new { chassi });
        }

        /// <summary>
        /// Builds and runs a picker over all needs with a non-null code, using string keys,
        /// "&lt;|&gt;" between fields and ";" between records; selecionados carries the items
        /// already chosen.
        /// </summary>
        public SelRegistro SelRegistroNecessidadeEspecial(string selecionados, bool multiplaEscolha = true)
        {
            var sql =
                @"SELECT NECESSIDADE_ESPECIAL, DES_NECESSIDADE_ESPECIAL FROM OFI_NECESSIDADE_ESPECIAL"
                + @"
         WHERE NECESSIDADE_ESPECIAL IS NOT NULL ORDER BY NECESSIDADE_ESPECIAL";

            var selRegistro = new SelRegistro()
            {
                fChaveTipoString = true,
                fCampoChave = "Necessidade",
                fCampoDescricao = "Descrição",
                fSeparadorCampo = "<|>",
                fSeparadorRegistro = ";",
                fCommandText = sql,
                Colunas = new[] { "Necessidade", "Descrição" },
                fIndice = 0,
                fMultiplaEscolha = multiplaEscolha,
                fSelecionados = selecionados
            };

            selRegistro.execute();

            return selRegistro;
        }

        public SelRegistro SelRegistroNecessidadesEspeciais(SelRegistroNecessidadesEspeciais pFiltro)
        {
            // Numeric keys, "." and "," as separators and multiple choice always on, reading with
            // the shared select text.
            var selRegistro = new SelRegistro()
            {
                fChaveTipoString = false,
                fCampoChave = "Necessidade",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                Colunas = new[] { "Necessidade", "Descrição" },
                fCommandText = GetSelectString(),
                fIndice = 0,
                fMultiplaEscolha = true,
                fSelecionados = pFiltro.Selecionados
            };

            // execute() runs before the object is returned, so the caller gets it after its query
            // has run.
            selRegistro.execute();

            return selRegistro;
        }
    }
}
