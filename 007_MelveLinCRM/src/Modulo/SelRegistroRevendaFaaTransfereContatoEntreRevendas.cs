/*
 * Builds the selectable list of destination revendas for a contact transfer. It sets up a
 * SelRegistro with "Rev." as the key column, "Nome" as the description, single choice, and the
 * caller's current Selecionados. It then picks one of two queries depending on the user's group
 * and runs it. Both queries are limited to the origin company and leave out the origin revenda.
 * The caller receives the executed component.
 */
using MelveLin.DTO.Interfaces;
using MelveLin.DTO.Models.CRM;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System.Data.Common;

namespace MelveLin.CRM.Modulo
{
    public class SelRegistroRevendaFaaTransfereContatoEntreRevendas : BaseModulo
    {
        public int EmpresaOrigem { get; set; }
        public int RevendaOrigem { get; set; }
        public int Usuario { get; set; }
        public string Selecionados { get; set; }
        /// <summary>
        /// Every value is read from the filter argument, not from this instance's own properties,
        /// so callers must fill the object they pass in.
        /// </summary>
        public SelRegistro SelRegistroRevendaDestino(SelRegistroRevendaFaaTransfereContatoEntreRevendas filtro)
        {
            SelRegistro s = new()
            {
                fCampoChave = "Rev.",
                fCampoDescricao = "Nome",
                Colunas = new string[] { "Rev.", "Nome" },
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fIndice = 0,
                fMultiplaEscolha = false,
                fSelecionados = filtro.Selecionados
            };

            // The group is looked up before Usuario is checked, so the query runs even when
            // Usuario is 0.
            int grupo = DbContext.ExecuteScalar<int>($@"SELECT GRUPO FROM GER_USUARIO WHERE USUARIO = :Usuario", new { Usuario = filtro.Usuario });
            // A user of 0 or a group of 0 gets every revenda of the origin company except the
            // origin one. Example: EmpresaOrigem 1, RevendaOrigem 2, Usuario 7 with group 3 lists
            // only revendas of company 1, other than 2, that have a GER_USUARIO_MENU row for user
            // 7.
            if (filtro.Usuario == 0 || grupo == 0)
            {
                s.fCommandText = $@"SELECT REVENDA, 
                                                     NOME_FANTASIA
                                                FROM GER_REVENDA
                                               WHERE EMPRESA = {filtro.EmpresaOrigem}
                                                 AND REVENDA <> {filtro.RevendaOrigem}
                                            ORDER BY REVENDA";
            }
            else
            {
                s.fCommandText = $@"SELECT GR.REVENDA,
                                                     GR.NOME_FANTASIA
                                                FROM GER_REVENDA GR
                                               WHERE GR.REVENDA IN (SELECT DISTINCT GUM.REVENDA
                                                                               FROM GER_USUARIO_MENU GUM
                                                                              WHERE GUM.USUARIO = {filtro.Usuario}
                                                                                AND GUM.EMPRESA = GR.EMPRESA
                                                                                AND GUM.REVENDA = GR.REVENDA)
                                                 AND GR.EMPRESA = {filtro.EmpresaOrigem}
                                                 AND GR.REVENDA <> {filtro.RevendaOrigem}
                                            ORDER BY GR.REVENDA";
            }

            // fCommandText has to be set before execute, because execute runs whichever query was
            // assigned above.
            s.execute();
            return s;
        }
    }
}
