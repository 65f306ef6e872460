/*
 * Builds the SelRegistro used for a modal that selects cadastro origins. indice chooses one of two
 * SQL queries along with the matching key, column and separator settings. multiplaEscolha and the
 * filter's Selecionados are then copied in, and execute is called before the object is returned.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Faturamento.Modulo
{
    public class FatOrigemCadastroModulo
    {
        /// <summary>
        /// SelRegistroOrigem
        /// Monta modal de para selecionar uma origem de cadastro
        /// @param   SelRegistroOrigemRequest pFiltro, bool multiplaEscolha = false, int indice = 0
        /// @return  SelRegistro que é utilizado para montar o modal
        /// @history Data da Criação: 23/05/2023
        /// </summary>
        public SelRegistro SelRegistroOrigem(SelRegistroOrigemRequest pFiltro, bool multiplaEscolha = false, int indice = 0)
        {
            var result = new SelRegistro();

            // Only indices 0 and 1 have branches; any other indice leaves result at its defaults,
            // yet execute is still called on it.
            switch (indice)
            {
                case 0:
                    // Case 0 keys by the numeric ORIGEM_CADASTRO and lists only origins with ATIVO
                    // = 'S', sorted by description.
                    result.fChaveTipoString = false;
                    result.fCampoChave = "Origem";
                    result.fSeparadorCampo = ";";
                    result.fSeparadorRegistro = ",";
                    result.fCommandText = @"Select ORIGEM_CADASTRO, DES_ORIGEM_CADASTRO
                                      from FAT_ORIGEM_CADASTRO
                                     where ATIVO = 'S'
                                     order by DES_ORIGEM_CADASTRO ";
                    result.Colunas = new string[] { "Origem", "Descrição" };
                    result.fIndice = 0;
                    result.fMultiplaEscolha = multiplaEscolha;
                    // pFiltro is dereferenced here, so a null filter throws a
                    // NullReferenceException for indices 0 and 1.
                    result.fSelecionados = pFiltro.Selecionados;
                    break;
                case 1:
                    // Case 1 keys by the text itself, so the key field and the description field
                    // are the same column.
                    result.fChaveTipoString = true;
                    result.fCampoChave = "Descrição";
                    result.fCampoDescricao = "Descrição";
                    result.fSeparadorCampo = ";";
                    result.fSeparadorRegistro = ",";
                    // UNION merges distinct client MAILING values with every origin description,
                    // active or not, and drops duplicates; "order by 1" sorts the merged list by
                    // its only column.
                    result.fCommandText = @"Select distinct(MAILING) DESCRICAO 
                                                    from FAT_CLIENTE 
                                                   where MAILING is not null
                                                   union 
                                                  Select DES_ORIGEM_CADASTRO DESCRICAO
                                                    from FAT_ORIGEM_CADASTRO
                                                   order by 1 ";
                    result.Colunas = new string[] { "Descrição" };
                    result.fIndice = 0;
                    result.fMultiplaEscolha = multiplaEscolha;
                    result.fSelecionados = pFiltro.Selecionados;
                    break;
            }

            result.execute();

            return result;
        }
    }
}
