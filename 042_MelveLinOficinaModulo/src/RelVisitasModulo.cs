/*
 * Builds the PDF of one visit report. PopulaDataSet reads the visit by company, revenda and report
 * number, and fills in a missing brand name from the revenda. It turns four observation fields
 * into labelled text through FormataObs, then inserts the visit, the report header, and the
 * symptom, applied-part and part-to-request lists into a dataset created in the constructor.
 * GerarRelatorio runs PopulaDataSet and then renders that dataset. When no visit is found, nothing
 * is inserted before rendering.
 */
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using AspNetCore.Reporting;
using System.Linq;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Utils.CNPComponentes;
using Microsoft.IdentityModel.Tokens;

namespace MelveLin.Oficina.Modulo
{
    public class RelVisitasModulo : BaseModulo
    {
        /// <summary>
        /// Created in the constructor, including through the parameterless one, which passes a null
        /// context, and shared by PopulaDataSet and GerarRelatorio.
        /// </summary>
        private readonly RelVisitasDS DataSet;
        private readonly string NOME_RELATORIO = "RelVisitas";

        public RelVisitasModulo() : this(null)
        {
        }

        public RelVisitasModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
            DataSet = new RelVisitasDS();
        }

        /// <summary>
        /// Returns the label followed by the trimmed text. When the text is null, empty or only
        /// blanks, it returns the label padded with underscores to 125 characters: "Obs.: " has 6
        /// characters, so 119 underscores follow.
        /// </summary>
        public string FormataObs(string campo, string obs)
        {
            if (campo == null)
            {
                campo = "";
            }
            else
            {
                campo = campo.Trim();
            }

            if (!campo.IsNullOrEmpty())
            {
                return obs + campo;
            }
            else
            {
                return obs.PadRight(125, '_');
            }
        }

        public void PopulaDataSet(OfiRelatorioVisitaBaseModel RelParams)
        {
            // Header query for the logo and company name; its :Empresa and :Revenda placeholders
            // are filled from RelParams.
            var cabecalho = @"SELECT PAR.EMPRESA Empresa,
                                PAR.REVENDA Revenda,
                                PAR.LOGO_RELATORIO_VISITA LogoRelatorioVisita,
                                REV.RAZAO_SOCIAL RazaoSocial
                        FROM    OFI_PARAMETRO PAR
                        INNER   JOIN GER_REVENDA REV
                        ON      REV.EMPRESA = PAR.EMPRESA
                        AND     REV.REVENDA = PAR.REVENDA
                        WHERE   PAR.EMPRESA = :Empresa
                        AND     PAR.REVENDA = :Revenda";

            var OfiRelVisitaModulo = new OfiRelatorioVisitaModulo();
            var consultaRelatorioVisita = OfiRelVisitaModulo.ObterListaOfiRelatorioVisitaModel(new OfiRelatorioVisitaCompletaParamModel()
            {
                Empresa = RelParams.Empresa,
                Revenda = RelParams.Revenda,
                NroRelatorio = RelParams.NroRelatorio
            });

            // Only the first visit returned is used, and its brand falls back to the revenda's
            // brand when empty.
            if (!consultaRelatorioVisita.IsNullOrEmpty())
            {
                if (consultaRelatorioVisita[0].NomeMarca.IsNullOrEmpty())
                {
                    consultaRelatorioVisita[0].NomeMarca = OfiRelVisitaModulo.NomeMarcaRevenda(RelParams.Empresa, RelParams.Revenda);
                }

                consultaRelatorioVisita[0].ObsLeituraMatris = FormataObs(consultaRelatorioVisita[0].ObsLeituraMatris, "Obs.: ");
                consultaRelatorioVisita[0].DetalheLeituraMatris = FormataObs(consultaRelatorioVisita[0].DetalheLeituraMatris, "Detalhes Relevantes.: ");
                consultaRelatorioVisita[0].ObsEnvioLeitura = FormataObs(consultaRelatorioVisita[0].ObsEnvioLeitura, "Obs.: ");
                consultaRelatorioVisita[0].DetalheAnaliseOleo = FormataObs(consultaRelatorioVisita[0].DetalheAnaliseOleo, "Detalhes Relevantes.: ");

                GerenciadorDataSet.Insere(DataSet.OfiRelatorioVisita, consultaRelatorioVisita[0]);
                GerenciadorDataSet.Insere(DataSet.RelCabecalho, DbContext.Obter<RelCabecalhoModel>(cabecalho, RelParams));
                GerenciadorDataSet.Insere(DataSet.OfiRelatorioVisitaSintoma, new OfiRelatorioVisitaSintomaModulo().ObterListaOfiRelatorioVisitaSintoma(RelParams.Empresa, RelParams.Revenda, RelParams.NroRelatorio).ToArray());
                GerenciadorDataSet.Insere(DataSet.OfiRelPecaAplicada, new OfiRelPecaAplicadaModulo().ObterListaOfiRelPecaAplicada(RelParams.Empresa, RelParams.Revenda, RelParams.NroRelatorio).ToArray());
                GerenciadorDataSet.Insere(DataSet.OfiRelPecaSolicitar, new OfiRelPecaSolicitarModulo().ObterListaOfiRelPecaSolicitar(RelParams.Empresa, RelParams.Revenda, RelParams.NroRelatorio).ToArray());
            }
        }

        public byte[] GerarRelatorio(OfiRelatorioVisitaBaseModel RelParams)
        {
            PopulaDataSet(RelParams);
            return RelatoriosModulo.GeraRelatorio(NOME_RELATORIO, DataSet, false, RenderType.Pdf);
        }

    }
}
