/*
 * Holds six doubles: available, taken and carry-over amounts, each kept separately for pvt and for
 * pst.
 */
namespace WebApi.Models.ViewModels.TimeRequest
{
    public class PvtPstDTO
    {
        public double pvt_available { get; set; }
        public double pst_available { get; set; }
        public double pvt_taken { get; set; }
        public double pst_taken { get; set; }
        public double pst_carry_over { get; set; }
        public double pvt_carry_over { get; set; }
    }
}
