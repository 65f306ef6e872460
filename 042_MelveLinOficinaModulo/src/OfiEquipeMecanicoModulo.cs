/*
 * Reads, inserts, updates and deletes mechanic teams in OFI_EQUIPE_MECANICO, always scoped by
 * EMPRESA and REVENDA. The team color is held in two forms. On read, GetOfiMntEquipeMecanico turns
 * a stored color name from the GetLista table into its "#RRGGBB" text, or passes a '$'-prefixed
 * value to FENLEMEXUtils.ConverterDelphiHexadecimal. On write, RetornaRGB runs the reverse mapping
 * before the SQL executes. Every write records a change-log entry through FuncoesGerais, keyed as
 * empresa-revenda-equipe, and the update and delete first load the current row so the log receives
 * the prior values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.CRM;
using MelveLin.Utils.FENLEMEXComponentes;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Infra.Modulos;
using MelveLin.Geral;
using MelveLin.Utils.Model;

namespace MelveLin.Oficina.Modulo
{
    public class OfiEquipeMecanicoModulo : BaseModulo
    {
        /// <summary>
        /// Writes the change-log entry after each insert, update and delete below.
        /// </summary>
        private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();

        public List<OfiEquipeMecanicoModel> GetOfiMntEquipeMecanico(int empresa, int revenda)
        {
            var query = GetSelectString() + $" where EMPRESA={empresa} and REVENDA={revenda} order by EQUIPE";
            var lista = DbContext.ObterLista<OfiEquipeMecanicoModel>(query);

            foreach (var item in lista)
            {
                // A value that is not '$'-prefixed is looked up by color name, so a stored
                // "clNavy" becomes "#000080". The loop does not stop at a match, but the names in
                // the table are distinct, so at most one entry replaces the value. A name that is
                // not in the table stays as it is.
                if (!String.IsNullOrEmpty(item.corEquipe) && item.corEquipe[0] != '$')
                {
                    foreach (var cor in GetLista())
                    {
                        if (item.corEquipe == cor.NomeCor)
                        {
                            item.corEquipe = cor.CorRgb;
                        }
                    }
                }

                // Runs after the name lookup. A replaced value now starts with '#', so only values
                // that were '$'-prefixed in the database reach the converter.
                if (!String.IsNullOrEmpty(item.corEquipe) && item.corEquipe[0] == '$')
                {
                    item.corEquipe = FENLEMEXUtils.ConverterDelphiHexadecimal(item.corEquipe);
                }
            }

            return lista;
        }

        private static string GetSelectString() {
            var query = @"select
                        EMPRESA as empresa,
                        REVENDA as revenda,
                        EQUIPE as equipe,
                        NOME_EQUIPE as nomeEquipe,
                        RAMAL_EQUIPE as ramalEquipe, 
                        COR_EQUIPE as corEquipe,
                        CODIGO_DCL as codigoDcl
                     from OFI_EQUIPE_MECANICO";
            return query;
        }

        /// <summary>
        /// Fixed table pairing color names with "#RRGGBB" strings, with a middle argument of 0 in
        /// every entry. A new list is built on each call.
        /// </summary>
        private static List<ListColorModel> GetLista() {
            var lista = new List<ListColorModel>()
            {
                FENLEMEXUtils.ReturnObj("clBlack",0,"#000000"),
                FENLEMEXUtils.ReturnObj("clMaroon",0,"#800000"),
                FENLEMEXUtils.ReturnObj("clRed",0,"#FA0000"),
                FENLEMEXUtils.ReturnObj("clGreen",0,"#008000"),
                FENLEMEXUtils.ReturnObj("clOlive",0,"#808000"),
                FENLEMEXUtils.ReturnObj("clLime",0,"#00FF00"),
                FENLEMEXUtils.ReturnObj("clYellow",0,"#FFFF00"),
                FENLEMEXUtils.ReturnObj("clNavy",0,"#000080"),
                FENLEMEXUtils.ReturnObj("clPurple",0,"#800080"),
                FENLEMEXUtils.ReturnObj("clTeal",0,"#008080"),
                FENLEMEXUtils.ReturnObj("clGray",0,"#808080"),
                FENLEMEXUtils.ReturnObj("clMedGray",0,"#A0A0A4"),
                FENLEMEXUtils.ReturnObj("clSilver",0,"#C0C0C0"),
                FENLEMEXUtils.ReturnObj("clMoneyGreen",0,"#C0DCC0"),
                FENLEMEXUtils.ReturnObj("clSkyBlue",0,"#A6CAF0"),
                FENLEMEXUtils.ReturnObj("clCream",0,"#FFFBF0"),
                FENLEMEXUtils.ReturnObj("clBlue",0,"#0000FF"),
                FENLEMEXUtils.ReturnObj("clFuchsia",0,"#FF00FF"),
                FENLEMEXUtils.ReturnObj("clAqua",0,"#00FFFF"),
                FENLEMEXUtils.ReturnObj("clWhite",0,"#FFFFFF"),
            };

            return lista;
        }

        /// <summary>
        /// Reverse of the read mapping: an exact match on CorRgb is replaced by its name, so
        /// "#000080" becomes "clNavy". The match is a case-sensitive string compare, so "#00ff00"
        /// finds no entry. Whatever still starts with '#' goes to ConverterHexadecimalDelphi.
        /// Names, '$' values, null and empty input come back unchanged.
        /// </summary>
        private static string RetornaRGB(string corEquipe) {
            var colorRgb = corEquipe;
            foreach (var item in GetLista()) {
                if (item.CorRgb == colorRgb) {
                    colorRgb = item.NomeCor;
                }
            }

            if (!String.IsNullOrEmpty(colorRgb) && colorRgb[0] == '#') {
                colorRgb = FENLEMEXUtils.ConverterHexadecimalDelphi(colorRgb);
            }

            return colorRgb;
        }

        public void PostOfiMntEquipeMecanico(OfiEquipeMecanicoModel model)
        {

            // Converted before binding, because the insert reads :corEquipe from the model. The
            // other parameters also bind by the model's property names.
            model.corEquipe = RetornaRGB(model.corEquipe);

            string comando = @"insert into OFI_EQUIPE_MECANICO 
                                    ( EMPRESA , REVENDA , EQUIPE , NOME_EQUIPE , RAMAL_EQUIPE , COR_EQUIPE , CODIGO_DCL )
                                values
                                     (:empresa, :revenda, :equipe, :nomeEquipe, :ramalEquipe, :corEquipe, :codigoDcl)";
            DbContext.Execute(comando, parameters: model, transaction: null, buffered: true);
            // Logs operation "I", with the new model passed as both the old and the new value.
            _funcoesGerais.GravaLogAlteracao(model.empresa, model.revenda, "I", "OFI_EQUIPE_MECANICO", $"{model.empresa}-{model.revenda}-{model.equipe}", model, model);
        }

        public void PutOfiMntEquipeMecanico(OfiEquipeMecanicoModel model, int equipe)
        {
            // Loaded by the equipe argument before anything changes, so the log receives the row
            // as it was. The argument is the current key, while model.equipe may hold a new one.
            var selectOld = DbContext.Obter<OfiEquipeMecanicoModel>($"{GetSelectString()} where EMPRESA = {model.empresa} and REVENDA = {model.revenda} and EQUIPE = {equipe}");

            model.corEquipe = RetornaRGB(model.corEquipe);

            // EQUIPE is in the SET list, so an update can change the team code. The WHERE uses the
            // equipe argument, the new code comes from model.equipe, and the log key below is
            // built from that new code.
            var command = $@"update OFI_EQUIPE_MECANICO set
                                    EQUIPE = :equipe,
                                    NOME_EQUIPE = :nomeEquipe,
                                    RAMAL_EQUIPE = :ramalEquipe,
                                    COR_EQUIPE = :corEquipe,
                                    CODIGO_DCL = :codigoDcl
                                where
                                    EMPRESA = {model.empresa} and
                                    REVENDA = {model.revenda} and
                                    EQUIPE = {equipe}";

            DbContext.Execute(command, parameters: model, transaction: null, buffered: true);
            _funcoesGerais.GravaLogAlteracao(model.empresa, model.revenda, "A", "OFI_EQUIPE_MECANICO", $"{model.empresa}-{model.revenda}-{model.equipe}", selectOld, model);
        }

        public void DeleteOfiMntEquipeMecanico(int empresa, int revenda, int equipe)
        {
            // Read before the delete so the "E" log entry holds the removed row, passed as both
            // old and new.
            var model = DbContext.Obter<OfiEquipeMecanicoModel>($"{GetSelectString()} where EMPRESA = {empresa} and REVENDA = {revenda} and EQUIPE = {equipe}");
            var command = $@"delete from OFI_EQUIPE_MECANICO 
                                 where
                                     EMPRESA = {empresa} and
                                     REVENDA = {revenda} and
                                     EQUIPE = {equipe}";
            DbContext.Execute(command);
            _funcoesGerais.GravaLogAlteracao(empresa, revenda, "E", "OFI_EQUIPE_MECANICO", $"{empresa}-{revenda}-{equipe}", model, model);
        }

        public bool VerificaBanco(int empresa, int revenda, int equipe)
        {
            // Delegates to the base-class existence check, using the three key columns of a team.
            return ExisteRegistro("OFI_EQUIPE_MECANICO", $"EMPRESA = {empresa} and REVENDA = {revenda} and EQUIPE = {equipe}");
        }

        /// <summary>
        /// Configures a single-choice lookup over the teams of one empresa and revenda, with code
        /// and name columns and the caller's preselected keys. It then runs the lookup and returns
        /// the configured object.
        /// </summary>
        public static SelRegistro SelRegistro(int empresa, int revenda, string selecionados = "")
        {

            SelRegistro selRegistro = new SelRegistro();
            selRegistro.fChaveTipoString = false;
            selRegistro.fCampoChave = "Cód.";
            selRegistro.fCampoDescricao = "Nome";
            selRegistro.fSeparadorCampo = ".";
            selRegistro.fSeparadorRegistro = ",";
            selRegistro.Colunas = new string[] { "Cód.", "Nome" };
            selRegistro.fIndice = 0;
            selRegistro.fMultiplaEscolha = false;
            selRegistro.fSelecionados = selecionados;
            selRegistro.fCommandText = $@"SELECT EQUIPE, NOME_EQUIPE
                                    FROM OFI_EQUIPE_MECANICO 
                                   WHERE EMPRESA = {empresa} 
                                     AND REVENDA = {revenda}
                                ORDER BY EQUIPE";
            selRegistro.execute();
            return selRegistro;
        }
    }
}
