/*
 * Looks up VEI_CONTEUDO rows in two ways. ObterDescricaoConteudo returns the description of a
 * single code through a bound parameter, and SelRegistroConteudo builds a selection grid of every
 * code, with no company filter.
 */
using System.Linq;
using System.Security.Cryptography;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.DTO.Models.Veiculo;

namespace MelveLin.Veiculo.Modulo
{
    public class VeiConteudoModulo : BaseModulo
    {
        /// <summary>
        /// Returns the DES_CONTEUDO scalar for the given code, bound as :Conteudo.
        /// </summary>
        public string ObterDescricaoConteudo(int Conteudo)
        {
            var strsql = "select DES_CONTEUDO \n                         from VEI_CONTEUDO\n                                where CONTEUDO = :Conteudo";
            return base.DbContext.ObterScalar<string>(strsql, new { Conteudo });
        }

        /// <summary>
        /// Unlike the other grid builders, this one defaults to multiple choice. Rows with a null
        /// CONTEUDO are excluded by the query.
        /// </summary>
        public SelRegistro SelRegistroConteudo(SelRegistroConteudoRequest pFiltro, bool multiplaEscolha = true)
        {
            var strsql = "select CONTEUDO, DES_CONTEUDO from VEI_CONTEUDO where CONTEUDO is not null ";

            SelRegistro registro = new SelRegistro();
            registro.fChaveTipoString = false;
            // The key column is named "Código", and no fCampoDescricao is set here.
            registro.fCampoChave = "Código";
            registro.fSeparadorCampo = ".";
            registro.fSeparadorRegistro = ",";
            registro.fCommandText = strsql;
            registro.Colunas = new string[]
            {
                "Código",
                "Descrição"
            };
            registro.fIndice = 0;
            registro.fMultiplaEscolha = multiplaEscolha;
            registro.fSelecionados = pFiltro.Selecionados;
            registro.execute();
            return registro;
        }

    }
}
