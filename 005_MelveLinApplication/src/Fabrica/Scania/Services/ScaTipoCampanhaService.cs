/*
 * Gives access to the campaign types of ScaTipoCampanhaModulo in three ways: as the module's query
 * text, as a picker built on that query, and as the id for a type code. The picker takes its
 * command text from the module and runs at once, so the returned object is already filled. The
 * other calls forward to the module, which is built once in the constructor with or without an
 * IMelveLinDbContext.
 */
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.Fabrica.Ixrano.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    /// <summary>
    /// Passes the ScaTipoCampanhaModulo operations straight through to the database module.
    /// </summary>
    public class ScaTipoCampanhaService
    {
        /// <summary>
        /// Readonly, so one module instance serves the query text, the picker and the id lookup.
        /// </summary>
        private readonly ScaTipoCampanhaModulo bdModulo;

        public ScaTipoCampanhaService()
        {
            bdModulo = new ScaTipoCampanhaModulo();
        }

        public ScaTipoCampanhaService(IMelveLinDbContext dbContext)
        {
            bdModulo = new ScaTipoCampanhaModulo(dbContext);
        }

        /// <summary>
        /// Returns the module's select text itself, the same text the picker below runs.
        /// </summary>
        public string SelRegistroScaTipoCampanha()
        {
            return bdModulo.SelRegistroScaTipoCampanha();
        }

        /// <summary>
        /// Picker of the campaign types, over the SQL the module gives (COD_TIPO_CAMPANHA, DESC_TIPO_CAMPANHA);
        /// the key is the string code. Runs it at once.
        /// </summary>
        public SelRegistro SelRegistroScaTipoCampanha(ScaTipoCampanhaService filtro)
        {
            SelRegistro _SelRegistro = new SelRegistro();
            // The key column is treated as text, so codes are compared as strings rather than
            // numbers.
            _SelRegistro.fChaveTipoString = true;
            _SelRegistro.fCampoChave = "Código";
            _SelRegistro.fCampoDescricao = "Descrição";
            // The separators split code from description with "." and join several entries with ",
            // ".
            _SelRegistro.fSeparadorCampo = ".";
            _SelRegistro.fSeparadorRegistro = ", ";
            _SelRegistro.fCommandText = bdModulo.SelRegistroScaTipoCampanha();
            _SelRegistro.Colunas = new string[] { "Código", "Descrição" };
            _SelRegistro.fIndice = 0;
            // Index 0 puts the code column first, and only one entry can be chosen.
            _SelRegistro.fMultiplaEscolha = false;
            // Runs the query before the picker is returned, so the caller gets it already loaded.
            _SelRegistro.execute();
            return _SelRegistro;
        }

        /// <summary>
        /// Maps a campaign type code to its numeric id through the module, with the caller's
        /// transaction.
        /// </summary>
        public int ObterIdTipoCampanaha(string CodTipoCampanha, IDbTransaction transaction = null)
        {
            return bdModulo.ObterIdTipoCampanaha(CodTipoCampanha, transaction);
        }
    }
}
