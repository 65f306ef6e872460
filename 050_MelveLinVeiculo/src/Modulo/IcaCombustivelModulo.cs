/*
 * Reads every row of ICA_COMBUSTIVEL as IcaCombustivelModel, with ID and NOME aliased to Codigo
 * and Descricao, through the shared Conexao instance.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System.Linq;

namespace MelveLin.Veiculo.Modulo;

public class IcaCombustivelModulo : BuscaSelRegistro
{
    public IcaCombustivelModel[] GetICarros()
    {
        string command = GetSelect();

        // The leading space keeps ORDER BY apart from the table name that ends GetSelect.
        command += " order by ID";

        return Conexao.GetInstance().ObterLista<IcaCombustivelModel>(command).ToArray();
    }

    private string GetSelect()
    {
        return @"SELECT ID as Codigo, 
                             NOME as Descricao
                      FROM ICA_COMBUSTIVEL";
    }
}
