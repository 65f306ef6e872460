/*
 * Serves the FAT_PROFISSAO table in two shapes: a code-and-description list, and a configured
 * SelRegistro selector that is returned after it has run its own query.
 */
using System.Collections.Generic;
using MelveLin.DTO.Models.Geral.Compartilhado;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Infra.Interfaces;

namespace MelveLin.Faturamento.Modulo
{
	public class FatProfissaoModulo : BaseModulo
    {
		const string SQL_FROM_PROFISSAO = @"select FP.PROFISSAO as Profissao,
                                                   FP.DES_PROFISSAO as DesProfissao,
                                                   FP.COD_OPV as CodOPV,
                                                   FP.COD_DRARORO as CodDRARORO
                                              from FAT_PROFISSAO FP ";

        public List<AtividadeProfissaoModel> GetProfissaoResumida()
        {
            // Rows with PROFISSAO 0 or below are left out. The aliases Codigo and Descricao name
            // the AtividadeProfissaoModel properties that the columns fill, and the empty
            // anonymous object supplies no parameters.
            var sql = @"select FP.PROFISSAO as Codigo,
                                                   FP.DES_PROFISSAO as Descricao
                                              from FAT_PROFISSAO FP where FP.PROFISSAO > 0 ";

            return DbContext.ObterLista<AtividadeProfissaoModel>(sql, new { });
        }
        public SelRegistro SelRegistroProfissao(BuscaSelRegistro filtro = null, bool fMultiplaEscolha = false)
        {
			SelRegistro selRegistro = new SelRegistro();
            // The key is flagged as not a string because PROFISSAO is compared as a number.
            selRegistro.fChaveTipoString = false;
            selRegistro.fCampoChave = "Código";
            selRegistro.fCampoDescricao = "Descrição";
            selRegistro.fSeparadorCampo = ".";
            selRegistro.fSeparadorRegistro = ", ";
            selRegistro.fCommandText = @" select PROFISSAO,
                                                 DES_PROFISSAO
                                            from FAT_PROFISSAO
                                        order by PROFISSAO ";
            selRegistro.Colunas = new string[] {"Código", 
                                                "Descrição"};
            selRegistro.fIndice = 0;
            selRegistro.fMultiplaEscolha = fMultiplaEscolha;
            // A null filtro gives a null fSelecionados instead of an exception.
            selRegistro.fSelecionados = filtro?.Selecionados;
            // execute runs fCommandText before the return, so callers receive a selector that has
            // already queried the rows in PROFISSAO order.
            selRegistro.execute();

            return selRegistro;
        }
    }
}
