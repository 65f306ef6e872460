/*
 * Builds the settings for a multi-select supplier picker. Its query lists the distinct supplier
 * name, CNPJ and code found in the given company's item-supplier records. The supplier code is the
 * key, handled as a non-string value.
 */
using MelveLin.Utils.CNPComponentes;
using System.Data;

namespace MelveLin.Pecas.Modulos
{
    public class SelRegistroPecItemFornecedorModulo : BuscaSelRegistro
    {
        public DataSet dataSet { get; private set; }

        public static SelRegistro SelRegistroPecItemFornecedor(int empresa)
        {
            SelRegistro selRegistro = new SelRegistro();
            selRegistro.fChaveTipoString = false;
            selRegistro.fCampoChave = "Cód.Fornecedor";
            selRegistro.fSeparadorCampo = ".";
            selRegistro.fSeparadorRegistro = ", ";
            // The company is an int placed directly in the SQL. Because of the inner joins, only
            // suppliers that have both a client row and a legal-entity row are listed.
            selRegistro.fCommandText = $@"select distinct(FC.NOME) as NOME_FORNECEDOR, FPJ.CGC as CGC_FORNECEDOR, PIF.FORNECEDOR
                                            from PEC_ITEM_FORNECEDOR PIF, FAT_CLIENTE FC, FAT_PESSOA_JURIDICA FPJ
                                           where PIF.EMPRESA = {empresa} and PIF.FORNECEDOR = FC.CLIENTE and FPJ.CLIENTE = PIF.FORNECEDOR";
            // Captions follow the select order: name, CNPJ, then the supplier code named in
            // fCampoChave.
            selRegistro.Colunas = new string[] { "Nome", "CNPJ", "Cód.Fornecedor" };
            selRegistro.fIndice = 0;
            selRegistro.fMultiplaEscolha = true;
            // Empty, so the picker opens with nothing preselected.
            selRegistro.fSelecionados = "";
            selRegistro.fCaption = "Selecione os fornecedores desejados.";
            return selRegistro;
        }
    }
}
