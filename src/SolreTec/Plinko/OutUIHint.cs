/*
 * A pooled hint that jumps to the given height, keeping its own x and z, and fires its Animator's
 * "Play" trigger; Hide deactivates the object again.
 */
using UnityEngine;

namespace SolreTec.Plinko
{
    public class OutUIHint : MonoBehaviour
    {
        private Animator Anima;
        
        public void Play(Vector3 pos)
        {
            transform.position = new Vector3(transform.position.x, pos.y, transform.position.z);
            Anima = GetComponent<Animator>();
            Anima.SetTrigger("Play");
        }
        
        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
