/*
 * Serves vehicle versions from TOY_AUTOMAKER_VERSOES in three ways. The first is a name-ordered
 * list that can be limited to one model year through a join with TOY_AUTOMAKER_ANOS. The second is
 * a SelRegistro selector over brand, version and FIPE code, built from a three-table join. The
 * third resolves a FIPE code back to brand, model and version codes for one company and dealer.
 * Lists use SQL built by string.Format, while single lookups use bind parameters through
 * base.DbContext.
 */
using System.Collections.Generic;
using MelveLin.DTO.Interfaces.Fabrica.Selrozo;
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Fabrica.Selrozo.Modulos
{
    public class ToyAutomakerVersoesModulo : BaseModulo, IToyAutoMakerVersoesModulo
    {

        /// <summary>
        /// Every filter is qualified with TAV. because the year join brings in TOY_AUTOMAKER_ANOS,
        /// which has the same key columns, and unqualified names would be ambiguous. The join and
        /// the TAA.ANO_MODELO filter are added together only when AnoModelo is above zero. For
        /// example, AnoModelo=2020 adds the join plus " and TAA.ANO_MODELO = 2020".
        /// </summary>
        public List<ToyAutomakerVersoesModel> ObterVersoesAno(int Empresa = 0, int Revenda = 0, int Marca = 0, int Modelo = 0, int AnoModelo = 0, bool IncluiSelecione = true)
        {
            string joinsAssociativas = "";
            string filtros = "";
            if (Empresa > 0) { filtros += $" and TAV.EMPRESA = {Empresa}"; }
            if (Revenda > 0) { filtros += $" and TAV.REVENDA = {Revenda}"; }
            if (Marca > 0) { filtros += $" and TAV.CODIGO_MARCA = {Marca}"; }
            if (Modelo > 0) { filtros += $" and TAV.CODIGO_MODELO = {Modelo}"; }
            if (AnoModelo > 0)
            {
                joinsAssociativas = " inner join TOY_AUTOMAKER_ANOS TAA on TAA.EMPRESA = TAV.EMPRESA and TAA.REVENDA = TAV.REVENDA and TAA.CODIGO_MARCA = TAV.CODIGO_MARCA and TAA.CODIGO_MODELO = TAV.CODIGO_MODELO and TAA.VERSAO_MODELO = TAV.VERSAO_MODELO ";
                filtros += $" and TAA.ANO_MODELO = {AnoModelo}";
            }

            List<ToyAutomakerVersoesModel> retorno = new List<ToyAutomakerVersoesModel>();

            if (IncluiSelecione)
            {
                retorno.Add(new ToyAutomakerVersoesModel()
                {
                    CodigoVersao = -1,
                    NomeVersao = "SELECIONE"
                });
            }
            // The argument order must follow the placeholders: the join text fills {0} before the
            // where clause, and the filters fill {1} after "where 1 = 1".
            retorno.AddRange(base.DbContext.ObterLista<ToyAutomakerVersoesModel>(string.Format(SQL_LISTA_VERSOES, joinsAssociativas, filtros)));
            return retorno;
        }

        /// <summary>
        /// Grouping by brand name, version name and FIPE code lists each distinct triple once, even
        /// when it occurs under several companies, dealers or models. In this query, TAA is the
        /// alias for the brands table. The Colunas headers follow the select order, and fCampoChave
        /// names the FIPE column as the key. The selector allows a single choice and is seeded with
        /// pFiltro.Selecionados. execute() runs before the object is returned.
        /// </summary>
        public SelRegistro SelRegistroCodigoFipe(SelRegistroCodigoFipeRequest pFiltro)
        {
            string SQL_SELREGISTRO_CODIGO_FIPE = @"select 
						  TAA.NOME_MARCA, 
						  TAV.NOME_VERSAO, 
						  TAV.CODIGO_FIPE_VERSAO 
						from 
						  TOY_AUTOMAKER_VERSOES TAV 
						  INNER JOIN TOY_AUTOMAKER_MODELOS TAM ON (
							TAM.EMPRESA = TAV.EMPRESA 
							AND TAM.REVENDA = TAV.REVENDA 
							AND TAM.CODIGO_MARCA = TAV.CODIGO_MARCA 
							AND TAM.CODIGO_MODELO = TAV.CODIGO_MODELO
						  ) 
						  INNER JOIN TOY_AUTOMAKER_MARCAS TAA ON (
							TAA.EMPRESA = TAM.EMPRESA 
							AND TAA.REVENDA = TAM.REVENDA 
							AND TAA.CODIGO_MARCA = TAM.CODIGO_MARCA
						  ) 
						GROUP BY 
						  TAA.NOME_MARCA, 
						  TAV.NOME_VERSAO, 
						  TAV.CODIGO_FIPE_VERSAO";
            SelRegistro selRegistro = new SelRegistro();
            selRegistro.fChaveTipoString = false;
            selRegistro.fCampoChave = "Código Fipe";
            selRegistro.fCampoDescricao = "";
            selRegistro.fSeparadorCampo = "?";
            selRegistro.fSeparadorRegistro = ";";
            selRegistro.fCommandText = SQL_SELREGISTRO_CODIGO_FIPE;
            selRegistro.Colunas = new string[] { "Marca", "Versão", "Código Fipe" };
            selRegistro.fIndice = 0;
            selRegistro.fMultiplaEscolha = false;
            selRegistro.fSelecionados = pFiltro.Selecionados;
            selRegistro.execute();
            return selRegistro;
        }

        /// <summary>
        /// The FIPE code is a string bind parameter, so it is matched exactly as given, with no
        /// case or trim change. The aliases map the four columns onto DadosAutomakerVersoes.
        /// </summary>
        public DadosAutomakerVersoes RetornaAutomakerVersoesFipe(int empresa, int revenda, string codigoFipe)
        {
            return base.DbContext.Obter<DadosAutomakerVersoes>(
                    @"select CODIGO_MARCA CodigoMarca,
								   CODIGO_MODELO CodigoModelo,
								   VERSAO_MODELO VersaoModelo,
								   NOME_VERSAO NomeVersao
							  from TOY_AUTOMAKER_VERSOES
							 where EMPRESA = :empresa
							   and REVENDA = :revenda
							   and CODIGO_FIPE_VERSAO = :codigoFipe",
                    new
                    {
                        empresa = empresa,
                        revenda = revenda,
                        codigoFipe = codigoFipe
                    }
            );
        }

        /// <summary>
        /// {0} sits between FROM and WHERE so that the optional year join lands before the where
        /// clause, and {1} takes the filters after "where 1 = 1".
        /// </summary>
        private string SQL_LISTA_VERSOES = @"select TAV.VERSAO_MODELO CodigoVersao,
			                TAV.NOME_VERSAO NomeVersao
			           from TOY_AUTOMAKER_VERSOES TAV
                        {0}
				      where 1 = 1
                        {1}
				      order by TAV.NOME_VERSAO ";
    }
}
