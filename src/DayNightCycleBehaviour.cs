/*
 * Runs a looping day/night cycle on the attached light by tweening its colour, shadow strength and
 * Y rotation for half of loopTime per phase, then calling ChangeDaylight again. At dusk, halfway
 * through each colour fade, DayTime or NightTime switches timeOfDay and flickers the lamps near
 * the player while their bug objects fly in or out. Lamps beyond maxDistancePlayerToLights change
 * instantly. GoToMidday cancels the running tweens and eases to full day, and Continue resumes the
 * loop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DayNightCycleBehaviour : MonoBehaviour
{
    public enum TimeOfDay {
        daytime,
        nighttime
    }
    public TimeOfDay timeOfDay;
    
    public Color dayTimeColor;
    public Color duskColor;
    public Color nightTimeColor;
    private Light light;

    public static DayNightCycleBehaviour instance;
    public GameObject bug;
    
    public List<LightBehaviour> lights= new List<LightBehaviour>();

    /// <summary>
    /// Starts true so the first ChangeDaylight, called from Start, flips it to false and begins
    /// with the fade to night.
    /// </summary>
    private bool dayTime = true;

    /// <summary>
    /// Length in seconds of a full day plus night: each phase lasts 250 s, and its colour fade is
    /// split into two 125 s halves.
    /// </summary>
    private float loopTime = 500f;
    private float maxDistancePlayerToLights = 15f;

    /// <summary>
    /// The tween handles are kept so GoToMidday can cancel them by uniqueId.
    /// </summary>
    private LTDescr colorTween;
    private LTDescr shadowTween;
    private LTDescr rotateTween;
    private LTDescr changeDayLightTween;

    void Awake() {
        instance = this;
    }

    // Start is called before the first frame update
    void Start() {
        light = GetComponent<Light>();
        ChangeDaylight();
        StartCoroutine(CreateBugs());
    }

    IEnumerator CreateBugs() {
        yield return null;
        
        // create bugs
        foreach (LightBehaviour l in lights) {
            // Makes one copy of the bug template per lamp, parented to the lamp 1.5 units above it
            // at quarter scale and hidden until night. The template itself is hidden only after
            // all copies are made.
            GameObject b = Instantiate(bug, Vector3.zero,
                Quaternion.identity, l.transform);
            l.bug = b;
            l.bug.transform.localPosition = new Vector3(0, 1.5f, 0);
            l.bug.transform.localScale = new Vector3(0.25f , 0.25f, 0.25f);
            b.gameObject.SetActive(false);
        }
        
        bug.SetActive(false);
    }

    private void ChangeDaylight() {
        dayTime = !dayTime;

        if (dayTime) {
            // Fades night to dusk over a quarter loop, calls DayTime at dusk, then fades dusk to
            // day over the next quarter.
            colorTween = LeanTween.value(gameObject, nightTimeColor, duskColor, loopTime/4).setOnUpdate((val) =>
            {
                light.color = val;
            }).setOnComplete(() => {
                DayTime();

                colorTween = LeanTween.value(gameObject, duskColor, dayTimeColor, loopTime/4).setOnUpdate((val) =>
                {
                    light.color = val;
                });
            });

            shadowTween = LeanTween.value(gameObject, 0, 1, loopTime/2).setOnUpdate((val) => {
                light.shadowStrength = val;
            });

            // The sun's Y is set to -70 and rotated to 0 over the day phase, and the night phase
            // then turns it on to 70.
            transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles.x, -70f, transform.rotation.eulerAngles.z); // dirty trick to make the fireflies more visible
            rotateTween = LeanTween.rotateY(gameObject, 0f, loopTime/2);
        }
        else {
            colorTween = LeanTween.value(gameObject, dayTimeColor, duskColor, loopTime/4).setOnUpdate((val) =>
            {
                light.color = val;
            }).setOnComplete(() => {
                NightTime();
                colorTween = LeanTween.value(gameObject, duskColor, nightTimeColor, loopTime/4).setOnUpdate((val) =>
                {
                    light.color = val;
                });
            });
            
            shadowTween = LeanTween.value(gameObject, 1, 0, loopTime/2).setOnUpdate((val) => {
                light.shadowStrength = val;
            });
            rotateTween = LeanTween.rotateY(gameObject, 70f, loopTime/2);
        }

        // Schedules the next flip for when this phase's tweens end, so the cycle repeats with no
        // outside call.
        changeDayLightTween = LeanTween.delayedCall(loopTime / 2, () => {
            ChangeDaylight();
        });
    }

    /// <summary>
    /// GoToMidday passes false to skip the lamp flicker.
    /// </summary>
    private void DayTime(bool toggleLights=true) {
        NPCMovementManager.instance.WakeUp();
        
        timeOfDay = TimeOfDay.daytime;
        if (toggleLights) {
            // After loopTime/6 (about 83 s), nearby lamps flicker off, while far lamps switch off
            // at once and their bugs hide.
            LeanTween.delayedCall(loopTime/6, () => {
                foreach (LightBehaviour l in lights) {
                    if (TooFarAway(l.transform)) {
                        l.meshRen.enabled = false;
                        l.bug.SetActive(false);
                        continue;
                    }

                    // Integer Random.Range(3, 6) yields 3, 4 or 5, so times is 5, 7 or 9. An odd
                    // number of flips leaves a lit lamp off.
                    StartCoroutine(ToggleLight(l.meshRen, UnityEngine.Random.Range(3, 6) * 2 - 1, l)); // odd number between 5 and 10
                }
            }); // so it looks like some were off during the night
        }
    }

    private void NightTime() {
        timeOfDay = TimeOfDay.nighttime;
        
        // Nearby bugs start at the lamp's bugPos and fly to 1.5 above it over 7 s, while bugs at
        // far lamps appear in place.
        foreach (LightBehaviour l in lights) {
            if (TooFarAway(l.transform))
            {
                l.bug.transform.localPosition = new Vector3(0, 1.5f, 0);
                l.bug.SetActive(true);
                continue;
            }

            l.bug.transform.localPosition = l.bugPos;
            LeanTween.moveLocal(l.bug, new Vector3(0, 1.5f, 0), 7f);
            l.bug.SetActive(true);
        }

        // Waits 8 s, after the bugs have arrived, before nearby lamps flicker; an odd count of
        // flips from off ends on.
        LeanTween.delayedCall(8f, () => {
            foreach (LightBehaviour l in lights) {
                if (TooFarAway(l.transform))
                {
                    l.meshRen.enabled = true;
                    continue;
                }
                
                StartCoroutine(ToggleLight(l.meshRen, UnityEngine.Random.Range(3, 6) * 2 - 1, l));
            }
        });
    }

    /// <summary>
    /// Each call flips the renderer, waits 0.1 s and restarts itself with one fewer flip, so 5
    /// flips take about 0.5 s. After the last flip in daytime, the bug flies back to bugPos over 7
    /// s and is hidden.
    /// </summary>
    private IEnumerator ToggleLight(MeshRenderer ren, int times, LightBehaviour l) {
        ren.enabled = !ren.enabled;
        yield return new WaitForSeconds(0.1f);

        times--;
        if (times > 0) StartCoroutine(ToggleLight(ren, times, l));
        else if (timeOfDay == TimeOfDay.daytime) {
            LeanTween.moveLocal(l.bug, l.bugPos, 7f).setOnComplete(() =>
            {
                l.bug.SetActive(false);
            });
        
        }
    }

    private bool TooFarAway(Transform t) {
        // Uses straight-line world distance, so a lamp counts as far once it is more than 15 units
        // from the player.
        return Vector3.Distance(t.position, PlayerMovement.instance.transform.position) > maxDistancePlayerToLights;
    }

    public void GoToMidday() {
        // All four handles are set by the ChangeDaylight that Start calls, so this needs Start to
        // have run first.
        LeanTween.cancel(colorTween.uniqueId);
        LeanTween.cancel(shadowTween.uniqueId);
        LeanTween.cancel(rotateTween.uniqueId);
        LeanTween.cancel(changeDayLightTween.uniqueId);
        
        // Rotation and colour ease to midday over 5 s, and shadow strength is left where it was.
        rotateTween = LeanTween.rotateY(gameObject, 0f, 5f);
        Color curColor = light.color;
        colorTween = LeanTween.value(gameObject, curColor, dayTimeColor, 5f).setOnUpdate((val) =>
        {
            light.color = val;
        });
        
        foreach (LightBehaviour l in lights) {
            if (TooFarAway(l.transform))
            {
                l.meshRen.enabled = false;
                l.bug.SetActive(false);
            }
        }
        
        DayTime(false);
        // Because dayTime is set to true, the next Continue flips it and starts the fade to night.
        dayTime = true;
    }
    
    public void Continue() {
        ChangeDaylight();
    }
}
