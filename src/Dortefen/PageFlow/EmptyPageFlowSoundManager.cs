/*
 * A sound manager that does nothing: every button sound effect call is empty.
 */
using UnityEngine;

namespace Dortefen.PageFlow
{
    public class EmptyPageFlowSoundManager : AbstractPageFlowSoundManager
    {
        public override void PlayButtonSEDecide()
        {
            //none
        }

        public override void PlayButtonSECancel()
        {
            //none
        }

        public override void PlayButtonSEDecide2()
        {
            //none
        }
    }



}
