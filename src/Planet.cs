/*
 * Drives one planet sprite. It wanders around an anchor point and follows the mouse while held
 * with Fire1. When dragged onto a planet with the same sprite, it destroys that planet and moves
 * to its own next sprite with doubled earnings. Every drag moves the anchor, so wandering resumes
 * where the planet is dropped. setSize and setEarnings, called right after Instantiate, take
 * effect because Start scales the object later.
 */
using System.Collections.Generic;
using UnityEngine;

public class Planet : MonoBehaviour
{
    [SerializeField]
    private Vector3 ankerPos;
    [SerializeField]
    private Vector3 targetPos;
    [SerializeField]
    private List<Sprite> sprites;

    [SerializeField]
    public int currentSpriteIndex;

    [SerializeField]
    private float moveMargin = 2;
    [SerializeField]
    private float size = 0.47725f;
    public bool beingDragged;
    
    private double earnings = 1;
    public bool isMerging = false;


    void Start()
    {
        spawnSize();
        ankerPos = transform.position;
        targetPos = ankerPos;
    }

    private void spawnSize()
    {
        transform.localScale = new Vector3(size,size,size);
    }

    public double getEarnings()
    {
        return earnings;
    }

    public void setSize(float NewSize)
    {
        size = NewSize;
    }

    public void setEarnings(double NewEarnings)
    {
        earnings = NewEarnings;
    }

    void Update()    
    {
        moveAroundManualy();
        if (!beingDragged)
            moveAroundRandomly();
    }

    private void moveAroundManualy()
    {
        Vector2 rayPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        bool rayHitBounds = GetComponent<SpriteRenderer>().bounds.Contains(rayPoint);
        // Dragging ends as soon as Fire1 is released. It starts again only when the button is held
        // with the cursor inside the sprite's bounds.
        beingDragged = beingDragged && Input.GetButton("Fire1");

        if (rayHitBounds && Input.GetButton ("Fire1")) 
            beingDragged = true;
        
        if (beingDragged) {
            transform.position = new Vector3(Camera.main.ScreenToWorldPoint(Input.mousePosition).x,Camera.main.ScreenToWorldPoint(Input.mousePosition).y,0);
            // Resetting both anchor and target keeps the wander from pulling the planet back to
            // its old spot after release.
            ankerPos = transform.position;
            targetPos = ankerPos;
        }
    }

    private void moveAroundRandomly()
    {
        // A new target is picked only once the old one is reached exactly, which MoveTowards does
        // when the remaining distance is within one step. With moveMargin 2 and an anchor at (1,
        // 1), targets fall within -1 to 3 on both axes.
        if (transform.position == targetPos)
        {
            float positiveValueX = ankerPos.x + moveMargin;
            float positiveValueY = ankerPos.y + moveMargin;
            float negativeValueX = ankerPos.x - moveMargin;
            float negativeValueY = ankerPos.y - moveMargin;
            float targetPosX = Random.Range(positiveValueX, negativeValueX);
            float targetPosY = Random.Range(positiveValueY, negativeValueY);
            targetPos = new Vector3(targetPosX,targetPosY);
        }
        else
        {
            // 0.3 world units per second, whatever the frame rate.
            float step = 0.3f * Time.deltaTime; 
            transform.position = Vector2.MoveTowards(transform.position, targetPos, step);
        }
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        // Only the dragged planet acts, so of two colliding planets just one absorbs the other; a planet
        // on the last sprite has no next one and merges no more.
        if (beingDragged && currentSpriteIndex + 1 < sprites.Count && collision.gameObject.GetComponent<SpriteRenderer>().sprite == GetComponent<SpriteRenderer>().sprite)
        {   
            Planet otherPlanet = collision.gameObject.GetComponent<Planet>();
            otherPlanet.Merge(collision.gameObject);
            size   = size + 0.01f;
            earnings = earnings * 2;
            currentSpriteIndex = currentSpriteIndex + 1;
            GetComponent<SpriteRenderer>().sprite  = sprites[currentSpriteIndex];
            // Calling Start again rescales the object to its grown size and re-anchors it at its
            // current position.
            Start();
        }
    }   

    public void Merge(GameObject otherGameObject)
    {
        if (isMerging) return;
        Planet otherPlanet = otherGameObject.GetComponent<Planet>();
        isMerging = true;
        otherPlanet.isMerging = true;
        Destroy(otherGameObject);
        isMerging = false;
        otherPlanet.isMerging = false;
    }

    public void changeSpriteTo(int spriteIndex)
    {
        currentSpriteIndex = spriteIndex-1;
        GetComponent<SpriteRenderer>().sprite  = sprites[currentSpriteIndex];
    }
}
