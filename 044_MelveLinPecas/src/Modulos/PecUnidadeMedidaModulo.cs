/*
 * Maintains the PEC_UNIDADE_MEDIDA table of units of measure through the shared Conexao instance
 * rather than an injected context. Its CRUD methods and existence checks either bind model
 * properties or splice the unit code into the SQL as a quoted literal. The SelRegistro methods set
 * up a lookup component with a query, its columns and key settings, execute it, and return it to
 * the caller.
 */
using System;
using System.Collections.Generic;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Models.Pecas;

namespace MelveLin.Pecas.Modulos
{
    public class PecUnidadeMedidaModulo
    {
		/// <summary>
		/// Returns all units sorted by code, using the column list shared with VerificaBanco.
		/// </summary>
		public List<PecUnidadeMedidaModel> GetUnidadesMedida()
        {
			string query = GetSelectString() + " order by UNIDADE_MEDIDA";
			return Conexao.GetInstance().ObterLista<PecUnidadeMedidaModel>(query);

		}

		private static string GetSelectString()
		{
			// The lower-camel aliases match the names used in this class's insert and update bind
			// parameters.
			return @"select 
                        UNIDADE_MEDIDA as unidadeMedida,
                        DES_UNIDADE_MEDIDA as desUnidadeMedida,
                        MULTIPLO_VENDA as multiploVenda,
                        FATOR_CONVERSAO_MEDIDA as fatorConversaoMedida,
                        UNIDADE_MEDIDA_SEFAZ as unidadeMedidaSefaz
                     from PEC_UNIDADE_MEDIDA";
		}

		public void PostPecUnidadesMedida(PecUnidadeMedidaModel model)
        {
            string query = @"insert into PEC_UNIDADE_MEDIDA 
                                    ( UNIDADE_MEDIDA , 
                                    DES_UNIDADE_MEDIDA , 
                                    MULTIPLO_VENDA , 
                                    FATOR_CONVERSAO_MEDIDA , 
                                    UNIDADE_MEDIDA_SEFAZ )
                                values
                                    (:unidadeMedida, :desUnidadeMedida, :multiploVenda, :fatorConversaoMedida, :unidadeMedidaSefaz)";
			Conexao.GetInstance().Execute(query, model);
		}

		public void PutPecUnidadesMedida(PecUnidadeMedidaModel model, string unidadeMedida)
		{
            // The unit code is also in the SET list, so a unit can be renamed: the model gives the
            // new code and the unidadeMedida argument gives the current one. In the literal each
            // quote is doubled, so M'X is written as 'M''X'.
            string query = @"update PEC_UNIDADE_MEDIDA set
                                    UNIDADE_MEDIDA = :unidadeMedida,
                                    DES_UNIDADE_MEDIDA = :desUnidadeMedida,
                                    MULTIPLO_VENDA = :multiploVenda,
                                    FATOR_CONVERSAO_MEDIDA = :fatorConversaoMedida,
                                    UNIDADE_MEDIDA_SEFAZ = :unidadeMedidaSefaz
                                where
                                    UNIDADE_MEDIDA = '" + unidadeMedida?.Replace("'", "''") + "'";
			Conexao.GetInstance().Execute(query, model);
		}

		public void DeletePecUnidadesMedida(string unidadeMedida)
		{
            string query = @"delete from PEC_UNIDADE_MEDIDA 
                                where
                                    UNIDADE_MEDIDA = '" + unidadeMedida?.Replace("'", "''") + "'";
			// Runs through ManipulasiData without a parameter object, because the only value is
			// already inside the SQL text.
			Conexao.GetInstance().ManipulasiData(query);
		}


		/// <summary>
		/// Loads the full row and reports whether one came back; ExisteUnidadeMedida reaches the
		/// same answer with a count and, being static, needs no instance.
		/// </summary>
		public bool VerificaBanco(string unidadeMedida)
		{
			string query = GetSelectString() + @" WHERE UNIDADE_MEDIDA = '" + unidadeMedida?.Replace("'", "''") + "'";

			return Conexao.GetInstance().Obter<PecUnidadeMedidaModel>(query) != null;
		}

		public static bool ExisteUnidadeMedida(string unidadeMedida)
		{
			string query = @"select count(0) from PEC_UNIDADE_MEDIDA WHERE UNIDADE_MEDIDA = '" + unidadeMedida?.Replace("'", "''") + "' ";
			return (Conexao.GetInstance().GetScalar<int>(query) > 0);
		}
		public SelRegistro SelRegistro(bool multiplaEscolha = false, string selecionados = "")
		{
			SelRegistro pSelRegistro = new SelRegistro();

			// nome do campo que é chave de retorno;
			pSelRegistro.fChaveTipoString = false;
			// Both column captions are listed, joined by the field separator set on the next line,
			// while records are separated by commas.
			pSelRegistro.fCampoChave = "Cód.;Descrição";
			pSelRegistro.fSeparadorCampo = ";";
			pSelRegistro.fSeparadorRegistro = ",";

			pSelRegistro.fCommandText = "SELECT UNIDADE_MEDIDA, \n" +
																 "       DES_UNIDADE_MEDIDA \n" +
																 "  FROM PEC_UNIDADE_MEDIDA \n" +
																 " WHERE UNIDADE_MEDIDA <= 'zz' \n" +
																 " ORDER BY DES_UNIDADE_MEDIDA";
			pSelRegistro.Colunas = new string[] {"Cód.", "Descrição"};

			// Index 0 makes the first column, the unit code, the value returned.
			pSelRegistro.fIndice = 0;

			pSelRegistro.fMultiplaEscolha = multiplaEscolha;
			pSelRegistro.fSelecionados = selecionados;

			// The query runs here, so the returned object already holds its results.
			pSelRegistro.execute();
			return pSelRegistro;
		}

		public SelRegistro SelRegistroUnidadeMedida(BuscaSelRegistro pFiltro)
		{
			// Unlike the other two lookups, this one sets no field or record separators and always
			// allows a single choice only.
			SelRegistro pSelRegistro = new SelRegistro();

			// nome do campo que é chave de retorno;
			pSelRegistro.fChaveTipoString = false;
			pSelRegistro.fCampoChave = "Cód.";
			pSelRegistro.fCampoDescricao = "Descrição";
			pSelRegistro.fCaption = "Seleção Categoria";

			pSelRegistro.Colunas = new string[] {"Cód.", "Descrição"};
			pSelRegistro.fCommandText = @"
                                Select UNIDADE_MEDIDA, DES_UNIDADE_MEDIDA  
                                     from PEC_UNIDADE_MEDIDA
                                    order by DES_UNIDADE_MEDIDA";

			// índice da coluna que é chave de retorno;
			pSelRegistro.fIndice = 0;
			
			// marca se é multipla escolha;
			pSelRegistro.fMultiplaEscolha = false;
			pSelRegistro.fSelecionados = pFiltro.Selecionados;

			pSelRegistro.execute();
			return pSelRegistro;
		}

		public SelRegistro SelRegistroUnidadeMedida(DTO.Models.Pecas.SelRegistroUnidadeMedida filtro, bool multiplaEscolha = false)
		{
			SelRegistro pSelRegistro = new SelRegistro();

			// nome do campo que é chave de retorno;
			pSelRegistro.fChaveTipoString = false;
			pSelRegistro.fCampoChave = "Cód.";
			pSelRegistro.fCampoDescricao = "Descrição";
			pSelRegistro.fSeparadorCampo = ";";
			pSelRegistro.fSeparadorRegistro = ",";

			// Offers only units with a positive conversion factor and shows that factor as a third
			// column.
			pSelRegistro.fCommandText = @"select UNIDADE_MEDIDA, DES_UNIDADE_MEDIDA, FATOR_CONVERSAO_MEDIDA 
                                   from PEC_UNIDADE_MEDIDA
                                  where FATOR_CONVERSAO_MEDIDA > 0 ";
			pSelRegistro.Colunas = new string[] { "Cód.", "Descrição", "Fator De Conversão"};

			pSelRegistro.fIndice = 0;
			pSelRegistro.fMultiplaEscolha = multiplaEscolha;
			// Previously selected values are read through a cast of the filter to
			// BuscaSelRegistro.
			pSelRegistro.fSelecionados = ((BuscaSelRegistro)filtro).Selecionados;

			pSelRegistro.execute();
			return pSelRegistro;
		}
	}
}
