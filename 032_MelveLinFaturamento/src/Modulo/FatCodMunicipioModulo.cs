/*
 * Reads and maintains the FAT_COD_MUNICIPIO table of municipality codes, names, UF and
 * COD_MUNICIPIO_GOIANIA codes. Lookups either build a SelRegistro picker or map rows onto
 * FatCodMunicipioModel through DbContext or Conexao. Insert, update and delete each write the row,
 * then record an audit entry through the shared FuncoesGerais instance, passing the old and new
 * models. AtualizaMunicipiosExcel loads every stored row once, then walks a semicolon-separated
 * upload line by line, updating matching codes and inserting the rest.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Geral;
using Microsoft.AspNetCore.Http;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace MelveLin.Faturamento.Modulo
{
    public class FatCodMunicipioModulo : BaseModulo
    {
        /// <summary>
        /// Shared by the insert, update and delete methods to write the audit log entry after each
        /// change.
        /// </summary>
        private readonly FuncoesGerais _funcoesGerais = new();

        public string Uf { get; set; }
        public string Selecionados { get; set; }
        /// <summary>
        /// Aliases each column to its FatCodMunicipioModel property name so the mappers can fill
        /// the model; callers append their own where or order by clause.
        /// </summary>
        private string GetSelectString()
        {
            return @"select COD_MUNICIPIO as CodMunicipio,
                            CEP,
                            MUNICIPIO as Municipio,
                            UF,
                            COD_MUNICIPIO_GOIANIA as CodMunicipioGoiania
                       from FAT_COD_MUNICIPIO ";
        }

        /// <summary>
        /// Only Uf and Selecionados are read from the filter object; the result is the SelRegistro
        /// after execute has run its query.
        /// </summary>
        public SelRegistro GetMunicipios(FatCodMunicipioModulo pFiltro)
        {
            string where = null;
            // With a null Uf there is no where clause and every row is listed. Otherwise single
            // quotes are doubled, so an input of D'X is embedded as 'D''X', and rows whose UF is
            // null are kept alongside the matching ones.
            if (pFiltro.Uf != null)
            {
                where = " where (UF = '" + pFiltro.Uf.Replace("'", "''") + "' or UF is null)";
            }

            // Single-choice picker keyed by CodMunicipio and described by Municipio; UF is
            // selected by the query but is not one of the listed columns.
            var selRegistro = new SelRegistro()
            {
                fChaveTipoString = false,
                fCampoChave = "CodMunicipio",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                Colunas = new[] { "CodMunicipio", "Municipio" },
                fCommandText = @"
                                SELECT COD_MUNICIPIO as CodMunicipio
                                  ,MUNICIPIO as Municipio
                                  ,UF
                                FROM FAT_COD_MUNICIPIO " + where + @" order by COD_MUNICIPIO
                                ",
                fIndice = 0,
                fMultiplaEscolha = false,
                fSelecionados = pFiltro.Selecionados,
                fCampoDescricao = "Municipio"
            };

            selRegistro.execute();

            return selRegistro;
        }

        /// <summary>
        /// Returns the municipality name for the code, or whatever ObterScalar yields when no row
        /// matches; the code goes in as a bound parameter.
        /// </summary>
        public string VerificaCodMunicipio(int? CodMunicipio)
        {
            string cmd = @"SELECT MUNICIPIO
                                           FROM FAT_COD_MUNICIPIO where COD_MUNICIPIO = :CodMunicipio";

            var response = DbContext.ObterScalar<string>(cmd, new { CodMunicipio });

            return response;
        }

        public List<FatCodMunicipioModel> GetFatCodMunicipio()
        {
            string cmd = GetSelectString() + " order by COD_MUNICIPIO";
            return Conexao.GetInstance().ObterLista<FatCodMunicipioModel>(cmd);
        }

        /// <summary>
        /// True when Obter maps a row for the code, false when it returns null.
        /// </summary>
        public bool VerificaBanco(int codMunicipio)
        {
            string cmd = $@"select * from FAT_COD_MUNICIPIO where COD_MUNICIPIO = {codMunicipio}";

            var verificaBanco = Conexao.GetInstance().Obter<FatCodMunicipioModel>(cmd);

            if (verificaBanco is not null) return true;

            return false;
        }

        public void PostFatCodMunicipio(FatCodMunicipioModel model)
        {
            string cmd = @"insert into FAT_COD_MUNICIPIO ( COD_MUNICIPIO , MUNICIPIO , UF , COD_MUNICIPIO_GOIANIA)
                                values (:CodMunicipio, :Municipio, :UF, :CodMunicipioGoiania)";
            // The same model is passed to the log as both the old and the new values, since an
            // insert has no prior state.
            DbContext.Execute(cmd, model);
            //LOGALTERACAO

            _funcoesGerais.GravaLogAlteracao(1, 1, "I", "FAT_COD_MUNICIPIO", model.CodMunicipio.ToString(), model, model);
        }

        public void PutFatCodMunicipio(FatCodMunicipioModel model, int codMunicipio)
        {
            // The current row is read before the update so the log gets a before-and-after pair.
            // The where clause uses the codMunicipio argument while the set clause uses
            // model.CodMunicipio, so an update can move a row to a new code. The log key is taken
            // from the new code.
            var modelAntigo = DbContext.Obter<FatCodMunicipioModel>(GetSelectString() + $" where COD_MUNICIPIO = {codMunicipio}");
            string cmd = $@"update FAT_COD_MUNICIPIO set
                                        COD_MUNICIPIO = :CodMunicipio,
                                        MUNICIPIO = :Municipio,
                                        UF = :UF,
                                        COD_MUNICIPIO_GOIANIA = :CodMunicipioGoiania
                                where COD_MUNICIPIO = {codMunicipio}";

            DbContext.Execute(cmd, model);
            //LOGALTERACAO

            _funcoesGerais.GravaLogAlteracao(1, 1, "A", "FAT_COD_MUNICIPIO", model.CodMunicipio.ToString(), modelAntigo, model);
        }

        public void DeleteFatCodMunicipio(int codMunicipio)
        {
            // The row is captured before it is deleted, because it cannot be read afterwards; it
            // is logged as both the old and the new values.
            var modelAntigo = DbContext.Obter<FatCodMunicipioModel>(GetSelectString() + $" where COD_MUNICIPIO = {codMunicipio}");
            string cmd = $"delete from FAT_COD_MUNICIPIO where COD_MUNICIPIO = {codMunicipio}";

            DbContext.Execute(cmd);
            //LOGALTERACAO

            _funcoesGerais.GravaLogAlteracao(1, 1, "E", "FAT_COD_MUNICIPIO", codMunicipio.ToString(), modelAntigo, modelAntigo);
        }

        public IEnumerable<FatCodMunicipioModel> GetListaMunicipios()
        {
            var cmd = @"
                        SELECT COD_MUNICIPIO as CodMunicipio
                          ,MUNICIPIO as Municipio
                          ,UF
                        FROM FAT_COD_MUNICIPIO
                       ";

            return Conexao.GetInstance().ObterLista<FatCodMunicipioModel>(cmd);
        }

        /// <summary>
        /// Each line is expected as UF;code;name and an optional fourth field with the
        /// COD_MUNICIPIO_GOIANIA code. The flags are compared against the exact string "S".
        /// </summary>
        public void AtualizaMunicipiosExcel(IFormFile excel, string atualizarNomeMunicipio, string atualizaUF)
        {
            // Passing true makes a byte order mark, when present, override the ISO-8859-1 default.
            var reader = new StreamReader(excel.OpenReadStream(), Encoding.GetEncoding("ISO-8859-1"),
                true);
            // Loaded once before the loop, so rows inserted during this import are not in the list
            // a later line is checked against.
            var municipios = GetFatCodMunicipio();
            string line;


            while ((line = reader.ReadLine()) != null)
            {
                bool ProdutoBanco = false;
                string[] valorLinha = line.Split(';');

                // Lines with fewer than three fields, or whose second field does not give a
                // positive number through ToInt, are skipped.
                if (valorLinha.Length > 2 && valorLinha[1].ToInt() > 0)
                {
                    // UF and name are passed through RemoverCarateresEspeciais, upper-cased and
                    // trimmed before they are compared with the stored values and written.
                    valorLinha[0] = CNPUtils.RemoverCarateresEspeciais(valorLinha[0]).ToUpper().Trim();
                    valorLinha[2] = CNPUtils.RemoverCarateresEspeciais(valorLinha[2]).ToUpper().Trim();
                    // Zero when the line has no fourth field; that zero is only written by the
                    // insert below.
                    var codMunicipioGoiania = valorLinha.Length > 3 ? valorLinha[3].ToInt() : 0;

                    foreach (var municipio in municipios)
                    {
                        var setSql = string.Empty;

                        // Linear search over the preloaded list; the first row with the same code
                        // ends the search.
                        if (municipio.CodMunicipio == valorLinha[1].ToInt())
                        {
                            // The code column joins the set list only when the fourth field is
                            // present and not empty.
                            if (valorLinha.Length > 3 && !string.IsNullOrEmpty(valorLinha[3]))
                            {
                                setSql += " COD_MUNICIPIO_GOIANIA = :codMunicipioGoiania,";
                            }

                            // The update runs only inside this branch. When both flags differ from
                            // "S", a matching line changes nothing, even if it has a fourth field.
                            if (atualizarNomeMunicipio == "S" || atualizaUF == "S")
                            {
                                if (atualizarNomeMunicipio == "S" && municipio.Municipio != valorLinha[2])
                                {
                                    setSql += " MUNICIPIO = :municipio,";
                                }
                                if (atualizaUF == "S" && municipio.UF != valorLinha[0])
                                {
                                    setSql += "  UF = :uf,";
                                }
                                if (!string.IsNullOrEmpty(setSql))
                                {
                                    // Drops the trailing comma, so " MUNICIPIO = :municipio,  UF =
                                    // :uf," becomes " MUNICIPIO = :municipio,  UF = :uf".
                                    setSql = setSql.Remove(setSql.Length - 1);
                                    DbContext.Execute(@"update FAT_COD_MUNICIPIO set
                                                        " + setSql + @"
                                            where COD_MUNICIPIO = :codMunicipio ", new
                                    {
                                        codMunicipio = valorLinha[1].ToInt(),
                                        municipio = valorLinha[2],
                                        uf = valorLinha[0],
                                        codMunicipioGoiania
                                    });
                                }
                            }
                            ProdutoBanco = true;
                            break;
                        }
                    }

                    // No stored row had this code, so the line is inserted. A code that appears
                    // twice in the file reaches this insert again, because the list from before
                    // the loop is not refreshed.
                    if (!ProdutoBanco)
                    {
                        DbContext.Execute(@"insert into FAT_COD_MUNICIPIO ( COD_MUNICIPIO , MUNICIPIO , UF , COD_MUNICIPIO_GOIANIA) values (:codMunicipio, :municipio, :uf, :codMunicipioGoiania)", new
                        {
                            codMunicipio = valorLinha[1].ToInt(),
                            municipio = valorLinha[2],
                            uf = valorLinha[0],
                            codMunicipioGoiania
                        });
                    }
                }
            }
        }
    }
}
