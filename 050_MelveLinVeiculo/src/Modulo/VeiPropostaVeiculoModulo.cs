/*
 * Reads, inserts and updates the vehicle row of a proposal in VEI_PROPOSTA_VEICULO, keyed by
 * empresa, revenda and proposta. Reads go through the inherited DbContext. Both writes first run
 * ValidaCampos on the model and then send their SQL through Conexao.GetInstance() rather than
 * DbContext. Write parameters are bound from the model by name, so each :Name placeholder must
 * match a property of VeiPropostaVeiculoModel.
 */
using System;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.Geral;

namespace MelveLin.Veiculo.Modulo
{
    public class VeiPropostaVeiculoModulo : BaseModulo
    {
        /// <summary>
        /// Select used by the read. The underscored columns are aliased to the model's property
        /// names (CategoriaVeiculo, AnoFabrica, AnoModelo, NovoUsado) so the result can fill
        /// VeiPropostaVeiculoModel. The three lower-case placeholders are filled from the anonymous
        /// object built in ObterVeiPropostaVeiculo.
        /// </summary>
        private const string SQL_FROM_VEI_PROPOSTA_VEICULO = "select VPV.EMPRESA,\n" +
                                                              "       VPV.REVENDA,\n" +
                                                              "       VPV.PROPOSTA,\n" +
                                                              "       VPV.COR,\n" +
                                                              "       VPV.MODELO,\n" +
                                                              "       VPV.CATEGORIA_VEICULO as CategoriaVeiculo,\n" +
                                                              "       VPV.ANO_FABRICA as AnoFabrica,\n" +
                                                              "       VPV.ANO_MODELO as AnoModelo,\n" +
                                                              "       VPV.NOVO_USADO as NovoUsado,\n" +
                                                              "       VPV.COMBUSTIVEL,\n" +
                                                              "       VPV.CATALOGO,\n" +
                                                              "       VPV.EDICAO\n" +
                                                              "  from VEI_PROPOSTA_VEICULO VPV\n" +
                                                              " where VPV.EMPRESA = :empresa\n" +
                                                              "   and VPV.REVENDA = :revenda\n" +
                                                              "   and VPV.PROPOSTA = :proposta ";

        /// <summary>
        /// The context is optional and goes straight to BaseModulo, which is where the DbContext
        /// used by the read comes from.
        /// </summary>
        public VeiPropostaVeiculoModulo(IMelveLinDbContext dbContext = null) : base(dbContext)
        {
        }

        public VeiPropostaVeiculoModel ObterVeiPropostaVeiculo(int empresa, int revenda, int proposta)
        {
            // The anonymous object's member names empresa, revenda and proposta must match the
            // :empresa, :revenda and :proposta placeholders in the select.
            return DbContext.Obter<VeiPropostaVeiculoModel>(SQL_FROM_VEI_PROPOSTA_VEICULO, new { empresa, revenda, proposta });
        }

        public void PostVeiPropostaVeiculo(VeiPropostaVeiculoModel Model)
        {
            try
            {
                // Validation runs inside the try, so its collected messages also reach the caller
                // with the save prefix added in the catch.
                ValidaCampos(Model);

                string sql = "INSERT INTO VEI_PROPOSTA_VEICULO ( EMPRESA,  REVENDA,  PROPOSTA,  COR,  MODELO,  CATEGORIA_VEICULO, ANO_FABRICA, ANO_MODELO, NOVO_USADO, COMBUSTIVEL,  CATALOGO,  EDICAO)\n" +
                                            "                                                              VALUES (:Empresa, :Revenda, :Proposta, :Cor, :Modelo, :CategoriaVeiculo, :AnoFabrica, :AnoModelo, :NovoUsado, :Combustivel, :Catalogo, :Edicao)";

                Conexao.GetInstance().ManipulasiData<VeiPropostaVeiculoModel>(sql, Model);
            }
            catch (Exception ex)
            {

                // Every failure, whether from validation or from the database, is rethrown as a
                // plain Exception. Its message is the prefix followed by the original message
                // text, and the original exception is not passed along as an inner exception.
                throw new Exception("Falha ao gravar VEI_PROPOSTA_VEICULO. " + ex.Message);
            }
        }

        public void PutVeiPropostaVeiculo(VeiPropostaVeiculoModel Model)
        {
            try
            {
                ValidaCampos(Model);

                // Only the nine descriptive columns are set. The three key fields appear only in
                // the where clause to select the row, so this method cannot change a proposal's
                // key.
                string sql = "update VEI_PROPOSTA_VEICULO set COR = :Cor,\n" +
                                                              "       MODELO = :Modelo,\n" +
                                                              "       CATEGORIA_VEICULO = :CategoriaVeiculo,\n" +
                                                              "       ANO_FABRICA = :AnoFabrica,\n" +
                                                              "       ANO_MODELO = :AnoModelo,\n" +
                                                              "       NOVO_USADO = :NovoUsado,\n" +
                                                              "       COMBUSTIVEL = :Combustivel,\n" +
                                                              "       CATALOGO = :Catalogo,\n" +
                                                              "       EDICAO = :Edicao\n" +
                                             " where EMPRESA = :Empresa\n" +
                                             "   and REVENDA = :Revenda\n" +
                                             "   and PROPOSTA = :Proposta";

                Conexao.GetInstance().ManipulasiData<VeiPropostaVeiculoModel>(sql, Model);
            }
            catch (Exception ex)
            {

                throw new Exception("Falha ao atualizar VEI_PROPOSTA_VEICULO. " + ex.Message);
            }
        }

        /// <summary>
        /// Checks every rule before raising, so the caller sees all missing fields at once instead
        /// of only the first. Empresa, Revenda, Proposta and CategoriaVeiculo must be positive, and
        /// Cor and Modelo must be non-empty. The two year fields only reject negatives, so a year
        /// of 0 passes.
        /// </summary>
        private void ValidaCampos(VeiPropostaVeiculoModel Model)
        {
            ExceptionList exception = new ExceptionList();

            if (Model.Empresa <= 0)
            {
                exception.AddMessage("Empresa não informada.");
            }

            if (Model.Revenda <= 0)
            {
                exception.AddMessage("Revenda não informada.");
            }

            if (Model.Proposta <= 0)
            {
                exception.AddMessage("Proposta não informada.");
            }

            if (string.IsNullOrEmpty(Model.Cor))
            {
                exception.AddMessage("Cor não informada.");
            }

            if (string.IsNullOrEmpty(Model.Modelo))
            {
                exception.AddMessage("Modelo não informado.");
            }

            if (Model.CategoriaVeiculo <= 0)
            {
                exception.AddMessage("Categoria não informada.");
            }

            // Unlike the keys above, this uses < 0 rather than <= 0, so AnoFabrica = 0 is
            // accepted; the same holds for AnoModelo below.
            if (Model.AnoFabrica < 0)
            {
                exception.AddMessage("Ano Fábrica não informado.");
            }

            if (Model.AnoModelo < 0)
            {
                exception.AddMessage("Ano Modelo não informado.");
            }

            if (string.IsNullOrEmpty(Model.NovoUsado.ToString()))
            {
                exception.AddMessage("Novo/Usado não informado.");
            }

            if (string.IsNullOrEmpty(Model.Combustivel.ToString()))
            {
                exception.AddMessage("Combustível não informado.");
            }

            // Raised only after all checks have run. For example, a model missing both Cor and
            // Modelo reports "Cor não informada." and "Modelo não informado." together.
            exception.RaiseException();
        }
    }
}
