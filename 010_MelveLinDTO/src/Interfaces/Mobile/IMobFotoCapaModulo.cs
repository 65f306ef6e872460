/*
 * Declares photo access for stock vehicles. One call lists photo ids by company, model and
 * chassis, and another loads one photo's bytes by id, with a default not-found message as the
 * exception description.
 */
using System.Collections.Generic;
using System.Data;

namespace MelveLin.DTO.Interfaces.Mobile
{
    public interface IMobFotoCapaModulo
    {
        List<long> ObterListaFotosVeiculoEstoque(int pEmpresa, string pModelo, string pChassi);

        byte[] ObterArquivoBytes(
            long pIdFoto,
            string pDescricaoExcecao = "Foto não localizada.",
            IDbTransaction transaction = null);
    }
}
