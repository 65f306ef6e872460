/*
 * Each method fills a new SelRegistro with a fixed query over LANRERIA_TABELAS_API, the column
 * captions, the key field and the field and record separators. Each also copies the caller's
 * current selection from pFiltro.Selecionados. The first two return the descriptor without running
 * it, while SelRegistroCRMFCA calls execute() before returning it.
 */
using System.Linq;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Fabrica.Ralretor.Modulo {
    /// <summary>
    /// Builds pick-list descriptors over LANRERIA_TABELAS_API, where the TABELA column separates
    /// services, salespeople and products.
    /// </summary>
    public class LanreriaTabelasApiModulo : BuscaSelRegistro {
        /// <summary>
        /// Describes a single-choice list of services with a non-string key. The four captions
        /// match the four selected columns in order, so adding a column to the query needs a
        /// matching caption.
        /// </summary>
        public SelRegistro SelRegistroSelecaoId(LanreriaTabelasApiModulo pFiltro) {
            SelRegistro mSelRegistro = new SelRegistro();
            mSelRegistro.fChaveTipoString = false;
            mSelRegistro.fSeparadorCampo = ".";
            mSelRegistro.fSeparadorRegistro = ",";
            mSelRegistro.fCampoChave = "Id";
            mSelRegistro.Colunas = new string[] { "Id", "Nome", "Código", "Categoria" };
            mSelRegistro.fCommandText = @"Select ID_API, 
                                                   NOME, 
                                                   PRODUCT_CODE, 
                                                   CATEGORIA_SERVICO
                                          from LANRERIA_TABELAS_API  
                                            where TABELA =  'SERVICES'
                                            order by NOME";
            mSelRegistro.fIndice = 0;
            mSelRegistro.fMultiplaEscolha = false;
            mSelRegistro.fSelecionados = pFiltro.Selecionados;
            return mSelRegistro;
        } //Fim da Função para Busca LOV ID
        /// <summary>
        /// Static variant that picks its query by IndiceCase, and only 1 is handled, giving
        /// salespeople with Id and Nome. Any other value leaves the captions and query unassigned
        /// here, while the key, separators and selection are still set.
        /// </summary>
        public static SelRegistro SelRegistroSelecao(LanreriaTabelasApiModulo pFiltro, int IndiceCase) {
            SelRegistro mSelRegistro = new SelRegistro();
            mSelRegistro.fChaveTipoString = false;
            mSelRegistro.fSeparadorCampo = ".";
            mSelRegistro.fSeparadorRegistro = ",";
            mSelRegistro.fCampoChave = "Id";
            if (IndiceCase == 1) {
                mSelRegistro.Colunas = new string[] { "Id", "Nome" };
                mSelRegistro.fCommandText = @"Select ID_API, 
                                                   NOME
                                          from LANRERIA_TABELAS_API  
                                            where TABELA =  'Salesman'
                                            order by NOME";
            }
            mSelRegistro.fIndice = 0;
            mSelRegistro.fMultiplaEscolha = false;
            mSelRegistro.fSelecionados = pFiltro.Selecionados;
            return mSelRegistro;
        } //Fim da Função para Busca LOV ID
        /// <summary>
        /// Product list with a string key and optional multiple choice. Unlike the other two
        /// methods, it sets a caption and runs execute() itself, so the returned descriptor already
        /// reflects the query. Its filter can be any BuscaSelRegistro, not only this class.
        /// </summary>
        public SelRegistro SelRegistroCRMFCA(BuscaSelRegistro pFiltro, bool multiplaEscolha = false) {
            SelRegistro mSelRegistro = new SelRegistro();
            mSelRegistro.fChaveTipoString = true;
            mSelRegistro.fSeparadorCampo = ".";
            mSelRegistro.fSeparadorRegistro = ",";
            mSelRegistro.fCampoChave = "Id";
            mSelRegistro.fCampoChave = "Nome";
            mSelRegistro.fCaption = "Seleção de Id do Modelo na LANRERIA";
            mSelRegistro.Colunas = new string[] { "Id", "Nome", "Código", "Marca", "Modelo", "Versão", "Série", "Categoria" };
            mSelRegistro.fCommandText = @"Select ID_API, 
                                                   NOME, 
                                                   PRODUCT_CODE,
                                                   MARCA,
                                                   MODELO,
                                                   VERSAO,
                                                   SERIE,
                                                   CATEGORIA_SERVICO
                                          from LANRERIA_TABELAS_API  
                                            where TABELA =  'Products'
                                            order by NOME";
            mSelRegistro.fIndice = 0;
            mSelRegistro.fMultiplaEscolha = multiplaEscolha;
            mSelRegistro.fSelecionados = pFiltro.Selecionados;
            mSelRegistro.execute();
            return mSelRegistro;
        }
    }
}
