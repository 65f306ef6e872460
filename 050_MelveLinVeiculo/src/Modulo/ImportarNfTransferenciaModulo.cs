/*
 * Checks the parameters for importing a transfer invoice and throws a BeltaroException with code
 * 412 at the first rule that fails. The parameterless constructor gives BaseModulo a null db
 * context, and the other constructor forwards the one supplied.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Veiculos;
using MelveLin.ExceptionManager;
using MelveLin.Infra;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;

namespace MelveLin.Veiculo.Modulo;

public class ImportarNfTransferenciaModulo : BaseModulo
{
    public ImportarNfTransferenciaModulo() : base(dbContext: null) { }

    public ImportarNfTransferenciaModulo(IMelveLinDbContext _dbContext) : base(_dbContext) { }

    #region ValidaInformacoesImportacaoNotaFiscal

    public void ValidaInformacoesImportacaoNotaFiscal(ValidaParametrosImportacaoNotaFiscalModel model)
    {
        // The exit date is required only for a return invoice. Other invoices may leave
        // DataSaidaNf empty.
        if (model.NotaFiscalDevolucao && !model.DataSaidaNf.HasValue)
            throw new BeltaroException("Favor informar a Data Saída da N.F.", null, 412, "", null);

        // This fails only when both the number and the series are missing. For example, number 123
        // with an empty series passes.
        if (!model.NumeroNotaFiscal.HasValue && string.IsNullOrEmpty(model.SerieNota))
            throw new BeltaroException(String.Format("[Erro 2385] É necessário preencher o(s) campo(s) {0}.", "Nro Nota e Série Nota"), null, 412, "", null);

        if (string.IsNullOrEmpty(model.TipoTransacao))
            throw new BeltaroException(String.Format("[Erro 2385] É necessário preencher o(s) campo(s) {0}.", "Tipo de Transação"), null, 412, "", null);
    }

    #endregion
}
