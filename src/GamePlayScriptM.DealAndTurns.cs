/*
 * Runs a round at the card table over Photon: arranging the seats, counting down to a game,
 * dealing three cards to each player, collecting the boot and passing turns. The master client
 * drives the flow. A countdown ends in startGame, which builds one deal string and sends it to
 * each active player. Each client parses that string in deal, animates the cards and stores its
 * own hand. The master then collects the boot and calls startPlaying, which uses
 * getLastDealingPlayer and getNextPlayerEx to choose who acts first. These methods share state
 * through fields such as mIsGameStarted, mSecs, mBootAmount, mLastDealingPlayerSeatpos and the
 * dealt-card lists, and through Photon player custom properties.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;

public partial class GamePlayScriptM : Photon.MonoBehaviour
{

    /// <summary>
    /// Returns the first unpacked on-board player after lastPlayer, in PlayerPositionSort order and
    /// wrapping from the end back to the start. For example, with four sorted players and
    /// lastPlayer at index 3, index 0 is tried first; if that player has packed, index 1 is tried
    /// next. When everyone else has packed, the walk comes back to lastPlayer and returns
    /// lastPlayer itself.
    /// </summary>
    PhotonPlayer getNextPlayerEx(PhotonPlayer lastPlayer)
    {
        // A null argument gives null, so callers must handle a turn with no known previous player.
        if (lastPlayer == null)
        {
            return null;
        }

        List<PhotonPlayer> onBoardPlayers = getOnBoardPlayers();

        int seatpos = (int)lastPlayer.customProperties[Constants.PHOTON_CUST_PROP_KEY_PLAYER_SEAT_POS];
    
        // Sorting puts the list in table order, so index plus one is the next seat round the
        // table.
        onBoardPlayers.Sort(new PlayerPositionSort());

        int index = onBoardPlayers.IndexOf(lastPlayer);
        int nextIndex = index + 1;


        // Wraps past the last seat to the first, so the order behaves as a ring.
        if (nextIndex >= onBoardPlayers.Count)
        {
            nextIndex = 0;
        }

        PhotonPlayer nextPlayer = onBoardPlayers[nextIndex];

        bool isPlayerPacked = (bool)nextPlayer.customProperties[Constants.PHOTON_CUST_PROP_KEY_IS_PLAYER_PACKED] ;

        // Skips packed players one seat at a time, reading each player's packed flag from their
        // custom properties.
        while (isPlayerPacked  )
        {
            nextIndex++;
            if (nextIndex >= onBoardPlayers.Count)
            {
                nextIndex = 0;
            }

            nextPlayer = onBoardPlayers[nextIndex]; 
            isPlayerPacked = (bool)nextPlayer.customProperties[Constants.PHOTON_CUST_PROP_KEY_IS_PLAYER_PACKED];

            //compare the last player if everyone has packed, do not loop
            if (nextPlayer.Equals(lastPlayer))
            {
                break;
            }
        } 
        return nextPlayer;
    }

    /// <summary>
    /// The unpacked on-board player before the given one, in the order getNextPlayerEx goes. A
    /// player who just left is no longer in the list, so it is put back in to find its place.
    /// Null when no one else is unpacked.
    /// </summary>
    PhotonPlayer getPreviousPlayer(PhotonPlayer player)
    {
        List<PhotonPlayer> onBoardPlayers = getOnBoardPlayers();
        // Adds the player back in so IndexOf finds a real position instead of returning -1.
        if (!onBoardPlayers.Contains(player))
        {
            onBoardPlayers.Add(player);
        }

        onBoardPlayers.Sort(new PlayerPositionSort());

        int count = onBoardPlayers.Count;
        int index = onBoardPlayers.IndexOf(player);
        for (int i = 1; i < count; i++)
        {
            // Steps backward round the ring. With count 4 and index 0, i = 1 gives (0 - 1 + 4) % 4
            // = 3, which is the last seat.
            PhotonPlayer previousPlayer = onBoardPlayers[(index - i + count) % count];
            if (!(bool)previousPlayer.customProperties[Constants.PHOTON_CUST_PROP_KEY_IS_PLAYER_PACKED])
            {
                return previousPlayer;
            }
        }
        return null;
    }

    /// <summary>
    /// Finds the unpacked player seated before the local player.
    /// </summary>
    PhotonPlayer getPreviousPlayerEx()
    {
        return getPreviousPlayer(PhotonNetwork.player);
    }

    /// <summary>
    /// Finds the room player whose actor ID equals the gamer's mID. Returns null when no room
    /// player matches.
    /// </summary>
    PhotonPlayer getPhotonPlayer(Gamer gamer)
    {
        PhotonPlayer photonPlayer = null;

        PhotonPlayer[] chatPlayers = PhotonNetwork.playerList;

        foreach (PhotonPlayer chatPlayer in chatPlayers)
        {
            if (gamer.mID == chatPlayer.ID)
            {
                photonPlayer = chatPlayer;
                break;
            }
        }
        return photonPlayer;
    }

    /// <summary>
    /// Turns a colon-separated list of actor numbers, such as "3:7", into the matching room
    /// players. Results follow PhotonNetwork.playerList order, not the order in the string. A
    /// number repeated in the string still gives that player only once.
    /// </summary>
    List<PhotonPlayer> getPhotonPlayers(string playerString)
    {

        List<PhotonPlayer> playerIDList = new List<PhotonPlayer>();

        string[] strPlayerIds = playerString.Split(':');

        PhotonPlayer[] photonPlayers = PhotonNetwork.playerList;

        foreach (PhotonPlayer photonPlayer in photonPlayers)
        {

            int actorNumber = photonPlayer.ID;
            LogDebug.Log("getPhotonPlayers: " + actorNumber);
            for (int i = 0; i < strPlayerIds.Length; i++)
            {
                string strPlayerId = strPlayerIds[i];
                // Each token goes through int.Parse when the loop reaches it, so a token that is
                // not a number throws. That includes an empty token left by a trailing colon.
                int playerActorNumber = int.Parse(strPlayerId);
                if (actorNumber == playerActorNumber)
                {
                    playerIDList.Add(photonPlayer);
                    break;
                }
            }
        }

        return playerIDList;
    }


    /// <summary>
    /// Only the master starts the new-game preparation, and it sends the RPC to every client,
    /// itself included.
    /// </summary>
    void newGameStartTimer()
    {
        if (PhotonNetwork.isMasterClient)
        {
            photonView.RPC("onPrepareForNewGame", PhotonTargets.All);
        }
    }

    /// <summary>
    /// Counts down before a game: a two-second pause, then 3, 2, 1 at one-second steps, each shown
    /// locally and pushed to the other clients. The countdown stops early once mIsGameStarted is
    /// set. Afterwards it drops offline seats, puts every seated player on board and calls
    /// startGame.
    /// </summary>
    IEnumerator showGameStartTimer(string prefix)
    {
        mSecs = 3;

        // Sets the local player's started and dealing flags before the countdown, so other clients
        // can see that a game is about to begin.
        updateCustomProperties(Constants.PHOTON_CUST_PROP_KEY_IS_GAME_STARTED, true, PhotonNetwork.player);
        updateCustomProperties(Constants.PHOTON_CUST_PROP_KEY_IS_DEALING_CARDS, true, PhotonNetwork.player);

        yield return new WaitForSeconds(2);

        // mSecs is a field, so an RPC or another coroutine that changes it shortens or stretches
        // this countdown.
        while (mSecs > 0 && !mIsGameStarted)
        {
            mBoardNotification.setText(prefix + "Game starts in " + mSecs);

            photonView.RPC("onUpdateTimeGameStartTimer", PhotonTargets.Others, mSecs, prefix);
            mSecs--;
            yield return new WaitForSeconds(1);
        }
        // Offline seats are cleared before players are marked on board, so only seated players who
        // are still present join the game.
        clearOfflineSeats();
        makeSeatedPlayersOnBoard();
       
        startGame();
    }

    /// <summary>
    /// Sets the on-board flag for each seated player; getOnBoardPlayers and the turn order depend
    /// on this flag.
    /// </summary>
    void makeSeatedPlayersOnBoard()
    {
        foreach (PhotonPlayer player in getSeatedPlayers())
        {
            updateCustomProperties(Constants.PHOTON_CUST_PROP_KEY_IS_PLAYER_ON_BOARD, true, player);
        }
    }


    /// <summary>
    /// The new-game countdown waits one second before each tick, so it shows 4, 3, 2, 1 over about
    /// four seconds. Unlike showGameStartTimer, it does not mark seated players as on board before
    /// calling startGame.
    /// </summary>
    IEnumerator showNewGameStartTimer()
    {
        LogDebug.Log("HHHHHHHHHHHHHHHHHHH");
        mSecs = 4;

        updateCustomProperties(Constants.PHOTON_CUST_PROP_KEY_IS_GAME_STARTED, true, PhotonNetwork.player);


        while (mSecs > 0 && !mIsGameStarted)
        {
            yield return new WaitForSeconds(1);

            mBoardNotification.setText("New Game starts in " + mSecs);

            photonView.RPC("onUpdateTimeNewGameStartTimer", PhotonTargets.Others, mSecs , mBoardNotification.text);

            mSecs--;
        }

        // Clears the countdown text before startGame writes any new notice.
        mBoardNotification.setText(string.Empty);
        clearOfflineSeats();
        startGame();
    }

    /// <summary>
    /// Rotates the seat layout so the local player's seat, selectedSeat, is drawn at index 2, the
    /// position seat "p3" uses. Every seat and its child parts take the screen positions of another
    /// seat. Card slot depths move with their positions.
    /// </summary>
    void swapSeats(string selectedSeat)
    {
        // Index 2 is the target place; getSeatIndex maps "p3" to it.
        int seatNumberToMove = 2;
        int selectedSeatNum = getSeatIndex(selectedSeat);
        int NUM_OF_SEATS = 5;

        // This is the rotation distance. For example, "p1" gives index 0, so startSeat = |2 - 0| =
        // 2.
        int startSeat = Mathf.Abs(seatNumberToMove - selectedSeatNum);


        List<Vector3> seatPos = new List<Vector3>();
        List<Vector3> profilePicPos = new List<Vector3>();
        List<CardsPosition> cardsPosition = new List<CardsPosition>();
        List<Vector3> chipSrcPos = new List<Vector3>();
        List<Vector3> moneyPos = new List<Vector3>();
        List<Vector3> animPos = new List<Vector3>(); 
        List<Vector3> timerPos = new List<Vector3>();
        List<Vector3> giftPos = new List<Vector3>();
        List<Vector3> giftTapPos = new List<Vector3>();
        List<Vector3> inviteTapPos = new List<Vector3>();
       
        // The local player already sits at the target place, so no seat moves. The seat's
        // PlayerPosition is only bound to its avatar and money label, and the money is shown.
        if (selectedSeatNum == seatNumberToMove)
        {
            PhotonPlayer myPlayer = PhotonNetwork.player;

            string actualSeatTag = (string)myPlayer.customProperties[Constants.PHOTON_CUST_PROP_KEY_PLAYER_SEAT_TAG];
            GameObject actualseat = GameObject.FindGameObjectWithTag(actualSeatTag);

            GameObject profilePic = actualseat.transform.FindChild("Seat").transform.FindChild("Avatar").gameObject;
            GameObject moneyLabel = actualseat.transform.FindChild("Amount").gameObject;
            PlayerPosition pp = actualseat.GetComponent<PlayerPosition>();
            pp.mAmount = moneyLabel.GetComponent<UILabel>();
            pp.mSeat = profilePic;

            pp.mAmount.text = "$" + (long)myPlayer.customProperties[Constants.PHOTON_CUST_PROP_KEY_PLAYER_MONEY];
        }
        else
        {
            if (selectedSeatNum < seatNumberToMove)
            {
                for (int i = 0; i < mSeats.Length; i++)
                {
                    // Seat i takes the place of seat (i + startSeat) mod 5. With "p1" (startSeat
                    // 2), i = 0..4 read from seats 2, 3, 4, 0, 1, so seat 0 lands on seat 2's
                    // place. The wrap assumes mSeats holds five seats.
                    int newIndex = i + startSeat;

                    if (newIndex >= NUM_OF_SEATS)
                    {
                        newIndex = Mathf.Abs( NUM_OF_SEATS - newIndex);
                    }
                    swapSeats(newIndex, seatPos, profilePicPos ,cardsPosition,moneyPos,chipSrcPos , animPos , timerPos ,giftPos ,giftTapPos ,inviteTapPos );
                }
            }
            else if (selectedSeatNum > seatNumberToMove)
            {
                for (int i = 0; i < mSeats.Length; i++)
                {
                    // Seat i takes the place of seat i - startSeat, wrapped upward. With "p5"
                    // (index 4, startSeat 2), i = 0..4 read from seats 3, 4, 0, 1, 2, so seat 4
                    // lands on seat 2's place.
                    int newIndex = i - startSeat;

                    if (newIndex < 0)
                    {
                        newIndex = Mathf.Abs( NUM_OF_SEATS + newIndex);
                    }
                    swapSeats(newIndex, seatPos, profilePicPos, cardsPosition, moneyPos, chipSrcPos, animPos, timerPos, giftPos, giftTapPos, inviteTapPos);
                }
            }


            int seatIndex = getSeatIndex((string)PhotonNetwork.player.customProperties[Constants.PHOTON_CUST_PROP_KEY_PLAYER_SEAT_TAG]);
            // All positions were captured in the loop above before any seat moves. Moving seats
            // while still reading them would copy positions that had already changed.
            for (int i = 0; i < mSeats.Length; i++)
            {
                mSeats[i].transform.position = seatPos[i];

                GameObject profilePic = mSeats[i].transform.FindChild("Seat").transform.FindChild("Avatar").gameObject;
                profilePic.transform.position = profilePicPos[i];
            
                GameObject moneyLabel = mSeats[i].transform.FindChild("Amount").gameObject;
                moneyLabel.transform.position = moneyPos[i];

                GameObject animWin = mSeats[i].transform.FindChild("WinAnim").gameObject;
                animWin.transform.position = animPos[i];

                GameObject gift = mSeats[i].transform.FindChild("gift").gameObject;
                gift.transform.position = giftPos[i];
                GameObject gifttap = mSeats[i].transform.FindChild("giftTap").gameObject;
                gifttap.transform.position = giftTapPos[i];
                GameObject invite = mSeats[i].transform.FindChild("inviteFriends").gameObject;
                invite.transform.position = inviteTapPos[i];


                // Only the local player's money label, now at the target place, is left-aligned.
                if (i == seatIndex)
                {
                    moneyLabel.GetComponent<UILabel>().alignment = NGUIText.Alignment.Left;
                }

                GameObject chipSrc = mSeats[i].transform.FindChild("Chip_Src").gameObject;
                chipSrc.transform.position = chipSrcPos[i];

                CardsPosition cp = cardsPosition[i];

                GameObject card1 = mSeats[i].transform.FindChild("Cards").transform.FindChild("card1").gameObject;
                GameObject card2 = mSeats[i].transform.FindChild("Cards").transform.FindChild("card2").gameObject;
                GameObject card3 = mSeats[i].transform.FindChild("Cards").transform.FindChild("card3").gameObject;
                card1.transform.position = cp.positions[0];
                card2.transform.position = cp.positions[1];
                card3.transform.position = cp.positions[2];

                card1.GetComponent<UISprite>().depth = cp.depths[0];
                card2.GetComponent<UISprite>().depth = cp.depths[1];
                card3.GetComponent<UISprite>().depth = cp.depths[2];

            }
        }

        // Gives the local seat the "seat-me" sprite at 330 by 252. The seat tag p1..p5 is mapped
        // to a named seat tag object.
        GameObject go = null;
        string mySeat = mThisPlayer.mSeatTag;
        if (mySeat.Equals("p1"))
        {
            go = GameObject.FindGameObjectWithTag("seat_top_right");
        }
        else if (mySeat.Equals("p2"))
        {
            go = GameObject.FindGameObjectWithTag("seat_lower_right");
        }
        else if (mySeat.Equals("p3"))
        {
            go = GameObject.FindGameObjectWithTag("seat_front");
        }
        else if (mySeat.Equals("p4"))
        {
            go = GameObject.FindGameObjectWithTag("seat_lower_left");
        }
        else if (mySeat.Equals("p5"))
        {
            go = GameObject.FindGameObjectWithTag("seat_top_left");

        }

        go.GetComponent<UISprite>().spriteName = "seat-me";
        go.GetComponent<UISprite>().width = 330;
        go.GetComponent<UISprite>().height = 252;
        // Moves the turn timer onto the current player's avatar so it matches the new layout.
        if (mCurrentPlayer != null)
        {
            Vector3 pos = Vector3.zero;
            string seatPosition = (string)mCurrentPlayer.customProperties[Constants.PHOTON_CUST_PROP_KEY_PLAYER_SEAT_TAG];
            GameObject seat = GameObject.FindGameObjectWithTag(seatPosition);
            // At "p3", another player's avatar is the "Avatar_other" child, not "Avatar".
            if (seatPosition.Equals("p3") && (mCurrentPlayer.ID != PhotonNetwork.player.ID))
            {

                pos = seat.transform.FindChild("Seat").transform.FindChild("Avatar_other").gameObject.transform.position;
            }
            else
            {

                pos = seat.transform.FindChild("Seat").transform.FindChild("Avatar").gameObject.transform.position;
            }


            mTimerUI.transform.position = new Vector3(pos.x, pos.y, pos.z);
        }

    }

    /// <summary>
    /// Captures the current world positions of seat newIndex and its child parts, appending one
    /// entry to each list. Over the caller's loop, entry i of each list becomes the target for
    /// mSeats[i], so the calls must run in seat order.
    /// </summary>
    void swapSeats(int newIndex , List<Vector3> positions, List<Vector3> avatarPos, List<CardsPosition> cardPositions, List<Vector3> moneyPos, List<Vector3> chipPos, List<Vector3> animPos
        , List<Vector3> timerPos, List<Vector3> giftPos, List<Vector3> giftTapPos,
          List<Vector3> inviteTapPos)
    {
        //store the position of the new seat which will be replaced
        Vector3 newpos = new Vector3(mSeats[newIndex].transform.position.x, mSeats[newIndex].transform.position.y, mSeats[newIndex].transform.position.z);

        GameObject newSeatPF = mSeats[newIndex].transform.FindChild("Seat").transform.FindChild("Avatar").gameObject;
        Vector3 avpos = new Vector3(newSeatPF.transform.position.x, newSeatPF.transform.position.y, newSeatPF.transform.position.z);

        GameObject newMoneyLabel = mSeats[newIndex].transform.FindChild("Amount").gameObject;
        Vector3 moneyPosn = new Vector3(newMoneyLabel.transform.position.x, newMoneyLabel.transform.position.y, newMoneyLabel.transform.position.z);


        GameObject newChipSrc = mSeats[newIndex].transform.FindChild("Chip_Src").gameObject;
        Vector3 cPos = new Vector3(newChipSrc.transform.position.x, newChipSrc.transform.position.y, newChipSrc.transform.position.z);


        GameObject animPosSrc = mSeats[newIndex].transform.FindChild("WinAnim").gameObject;
        Vector3 animPosSrcX = new Vector3(animPosSrc.transform.position.x, animPosSrc.transform.position.y, animPosSrc.transform.position.z);


        GameObject giftSrc = mSeats[newIndex].transform.FindChild("gift").gameObject;
        Vector3 giftSrcX = new Vector3(giftSrc.transform.position.x, giftSrc.transform.position.y, giftSrc.transform.position.z);

        GameObject gifttap= mSeats[newIndex].transform.FindChild("giftTap").gameObject;
        Vector3 gifttapsrc = new Vector3(gifttap.transform.position.x, gifttap.transform.position.y, gifttap.transform.position.z);

        GameObject invite = mSeats[newIndex].transform.FindChild("inviteFriends").gameObject;
        Vector3 invitetap= new Vector3(invite.transform.position.x, invite.transform.position.y, invite.transform.position.z);

        

        // The three copyPosition calls run in card1, card2, card3 order. This matches
        // positions[0..2] and depths[0..2], which the caller reads back.
        CardsPosition newCp = new CardsPosition();
        GameObject newCard1 = mSeats[newIndex].transform.FindChild("Cards").transform.FindChild("card1").gameObject;
        GameObject newCard2 = mSeats[newIndex].transform.FindChild("Cards").transform.FindChild("card2").gameObject;
        GameObject newCard3 = mSeats[newIndex].transform.FindChild("Cards").transform.FindChild("card3").gameObject;
        newCp.copyPosition(newCard1);
        newCp.copyPosition(newCard2);
        newCp.copyPosition(newCard3);

        cardPositions.Add(newCp);

        positions.Add(newpos);
        avatarPos.Add(avpos);
        moneyPos.Add(moneyPosn);
        chipPos.Add(cPos);
        animPos.Add(animPosSrcX);


        giftPos.Add(giftSrcX);
        giftTapPos.Add(gifttapsrc);
        inviteTapPos.Add(invitetap);

    }
    /// <summary>
    /// Turns a seat tag into a zero-based index by removing every "p" and parsing the rest, so "p3"
    /// gives 2. A tag with anything but digits left throws.
    /// </summary>
    int getSeatIndex(string seatTag)
    {
        int seatIndex = int.Parse(seatTag.Replace("p", string.Empty));
        seatIndex = seatIndex - 1;
        return seatIndex;

    }
    /// <summary>
    /// Starts a game on the master when at least two players are active and no game is running. It
    /// packs players who cannot pay the boot, then deals three cards each from mCards by sending
    /// one encoded string to each active player. Any other caller, including non-master clients,
    /// takes the else branch, which resets the started state.
    /// </summary>
    void startGame()
    {
        misPreparingForNewGame = false;

        List<PhotonPlayer> activePlayers = getActivePlayers();
        LogDebug.Log("Active Seated Players: " + activePlayers.Count);
        // mIsGameStarted guards against a second start while a countdown or game is already
        // running.
        if (PhotonNetwork.isMasterClient && activePlayers.Count >= 2 && !mIsGameStarted)
        {
            updateCustomProperties(Constants.PHOTON_CUST_PROP_KEY_IS_DEALING_CARDS, true, PhotonNetwork.player);

            mIsGameStarted = true;
            photonView.RPC("onNotofication", PhotonTargets.All, "");

            updateCustomProperties(Constants.PHOTON_CUST_PROP_KEY_IS_GAME_STARTED, true, PhotonNetwork.player);

            LogDebug.Log("***************startGame****************");
            string moneyKey = Constants.PHOTON_CUST_PROP_KEY_PLAYER_MONEY;

            // Players whose money is below mBootAmount are packed and told why.
            for (int i = activePlayers.Count - 1; i >= 0; i--)
            {
                PhotonPlayer pPlayer = activePlayers[i];
                long money = (long)pPlayer.customProperties[moneyKey];

                LogDebug.Log(" money: " + money + " boot: " + mBootAmount);

                if (money < mBootAmount)
                {
                    updateCustomProperties(Constants.PHOTON_CUST_PROP_KEY_IS_PLAYER_PACKED, true, pPlayer);
                    photonView.RPC("onNotofication", pPlayer, "You do not have enough money to play game");

                }
               
            }

            // The active list is read again after the packing above, so the deal count uses the
            // list as it is now.
            activePlayers = getActivePlayers();

            LogDebug.Log(" activePlayers count: " + activePlayers.Count);
            // With one player or none left, no cards are dealt. The one remaining player gets a
            // waiting notice, and mIsGameStarted stays true on the master.
            if (activePlayers.Count <= 1)
            {
                if (activePlayers.Count == 1)
                {
                    PhotonPlayer pPlayer = activePlayers[0];
                    photonView.RPC("onNotofication", pPlayer, "Waiting for players...");

                }
            }
            else
            {

                // Three rounds of one card per player use mCards[0] up to mCards[3n - 1], in deck
                // order.
                int rounds = 3;
                int playerCnt = 0;
                int c = 0;

                mDealtCards.Clear();


                LogDebug.Log("onboardPlayerCount: " + activePlayers.Count);
               

                // Seat tags are collected once each, in active-player order, and cards go round
                // them in that order.
                List<string> seats = new List<string>();
                foreach (PhotonPlayer pPlayer in activePlayers)
                {
                    string seatTag = (string)pPlayer.customProperties[Constants.PHOTON_CUST_PROP_KEY_PLAYER_SEAT_TAG];

                    if (!seats.Contains(seatTag))
                    {
                        seats.Add(seatTag);
                    }
                  
                }

                string pass1Data = string.Empty;
                // With seats p1 and p4, cards 0..5 go to p1, p4, p1, p4, p1, p4, so each seat gets
                // three cards one round at a time.
                for (; c < rounds * activePlayers.Count; c++)
                {
                   
                    GameObject card = mCards[c];
                    mDealtCards.Add(card);

                    Card cardObj = card.GetComponent<Card>();
                    string suitStr = cardObj.GetSuitString();
                    string rankStr = cardObj.GetRankString();

                    string seatTag = seats[playerCnt];


                    // Each entry is "seat:rankSuit+", so the string ends with a '+'; deal skips
                    // the empty piece this leaves.
                    pass1Data += seatTag + ":" + rankStr + suitStr + "+";


                    playerCnt++;

                    if (playerCnt >= activePlayers.Count)
                    {
                        playerCnt = 0;
                    }


                }

                // The deal goes to each active player one at a time, not to the whole room.
                foreach (PhotonPlayer pPlayer in activePlayers)
                {
                    photonView.RPC("onDealCard", pPlayer, pass1Data);
                }

            }
        }
        else
        {
            // This branch runs for non-master clients, for fewer than two active players, and when
            // a game has already started.
            mIsGameStarted = false;
            updateCustomProperties(Constants.PHOTON_CUST_PROP_KEY_IS_GAME_STARTED, false, PhotonNetwork.player);

            mBoardNotification.setText("Waiting for players...");

        }
    }


    /// <summary>
    /// Places a known card at the next free card slot of the player's seat at once, without
    /// animation. The local player's cards are scaled to 0.55 and added to mThisPlayer. Other
    /// players' cards go into mDealtCardsForOthers, which clearDanglingCards later checks.
    /// </summary>
    void dealCardEx(PhotonPlayer toPlayer , string suitStr , string rankStr)
    {

        string toPlayerSeat = (string)toPlayer.customProperties[Constants.PHOTON_CUST_PROP_KEY_PLAYER_SEAT_TAG];


        GameObject seatObj = GameObject.FindGameObjectWithTag(toPlayerSeat);
        if (seatObj != null)
        {
            PlayerPosition pp = seatObj.GetComponent<PlayerPosition>();

            Card.SUIT suit = CardManager.Instance.getSuit(suitStr);
            Card.RANK rank = CardManager.Instance.getRank(rankStr);

            GameObject dealtCard = DeckManager.Instance.GetCard(suit, rank);

            CardManager.Instance.setCardEnabled(dealtCard, true);
            dealtCard.SetActive(true);

            int cardPosition = pp.getCardPosition();

            LogDebug.Log("position: " + cardPosition + " ID: " + toPlayer.ID);

            // When every slot on the seat is full, the card is left active but not placed or
            // recorded.
            if (cardPosition < pp.mCardPositions.Count)
            {
                dealtCard.transform.position = pp.mCardPositions[cardPosition].transform.position;
                dealtCard.transform.parent = pp.mCardPositions[cardPosition].transform;

                CardManager.Instance.SetCardDepth(dealtCard, pp.mCardPositions[cardPosition].GetComponent<UISprite>().depth);

                pp.addCard(dealtCard);

                if (toPlayer.ID == PhotonNetwork.player.ID)
                {
                    dealtCard.transform.localScale = new Vector3(0.55f, 0.55f, 0.55f);
                    mThisPlayer.addCard(dealtCard);
                }
                else
                {
                    mDealtCardsForOthers.Add(dealtCard);
                }


            }

        }
        else
        {
            Debug.Log("No seat found");
        }
    }




    /// <summary>
    /// Animated form of dealing. It tweens the card to the seat's next slot over 0.2 seconds,
    /// parents it there and sets its depth. The card goes into mThisPlayer only when the seat is
    /// the local player's seat.
    /// </summary>
    void dealCard(string seatTag, Card.SUIT suit, Card.RANK rank)
    {

        string actualSeat = (string)PhotonNetwork.player.customProperties[Constants.PHOTON_CUST_PROP_KEY_PLAYER_SEAT_TAG];


        GameObject seatObj = GameObject.FindGameObjectWithTag(seatTag);
        if (seatObj != null)
        {
            PlayerPosition pp = seatObj.GetComponent<PlayerPosition>();


            GameObject card = DeckManager.Instance.GetCard(suit, rank);




            card.SetActive(true);

            int cardPosition = pp.getCardPosition();

            if (cardPosition < pp.mCardPositions.Count)
            {
                TweenTransform.Begin(card, 0.2f, pp.mCardPositions[cardPosition].transform);
                card.transform.parent = pp.mCardPositions[cardPosition].transform;

                CardManager.Instance.SetCardDepth(card, pp.mCardPositions[cardPosition].GetComponent<UISprite>().depth);

                pp.addCard(card);

                if (actualSeat.Equals(seatTag))
                {
                    mThisPlayer.addCard(card);

                }

                // Only the master keeps mDealtCards, so it can tell which cards are out.
                if (PhotonNetwork.isMasterClient)
                {
                    mDealtCards.Add(card);
                }




            }
        }


    }


    /// <summary>
    /// Runs on each client with the deal string from startGame. It clears all five seats, stores
    /// the local hand in the player's custom properties, then deals every entry 0.1 seconds apart.
    /// On the master it goes on to collect the boot, enable seeing cards and start the first turn
    /// at one-second intervals.
    /// </summary>
    IEnumerator deal(string data)
    {
        string[] seats = { "p1", "p2", "p3", "p4", "p5" };
        foreach (string seat in seats)
        {
            GameObject seatObj = GameObject.FindGameObjectWithTag(seat);

            if (seatObj != null)
            {
                PlayerPosition pp = seatObj.GetComponent<PlayerPosition>();
                if (pp != null)
                {
                    pp.clearCards();

                    LogDebug.Log("Clearing cards...");
                }

            }
        }

        // The short pause lets the cleared cards settle before new ones are dealt.
        yield return new WaitForSeconds(0.2f);

        string mySeatTag = (string)PhotonNetwork.player.customProperties[Constants.PHOTON_CUST_PROP_KEY_PLAYER_SEAT_TAG];
        string[] pass1 = data.Split('+');

        string myCards = string.Empty;
        for (int i = 0; i < pass1.Length; i++)
        {
            string pass1c = pass1[i];

            // An entry belongs to the local player when it contains that player's seat tag. The
            // card parts are joined as "card:card:card:".
            if (pass1c.Contains(mySeatTag))
            {
                string[] pass2 = pass1c.Split(':');
                 myCards += pass2[1] + ":";
            }
            
        }

        Debug.Log("My Cards: " + myCards);

        // The hand is published so clearDanglingCards on other clients can match it against the
        // cards they drew.
        updateCustomProperties(Constants.PHOTON_CUST_PROP_KEY_PLAYER_CARDS, myCards, PhotonNetwork.player);

        foreach (string dealString in pass1)
        {

            // Skips the empty piece after the final '+'. The 0.1 second wait below still runs for
            // it.
            if (!string.IsNullOrEmpty(dealString))
            {
                string[] pass2 = dealString.Split(':');
                string seatTag = pass2[0];
                Card.SUIT suit = CardManager.Instance.getSuit(pass2[1]);
                Card.RANK rank = CardManager.Instance.getRank(pass2[1]);

                dealCard(seatTag, suit, rank);
            }

            yield return new WaitForSeconds(0.1f);
        }


        if (PhotonNetwork.isMasterClient)
        {
            List<PhotonPlayer> activePlayers = getActivePlayers();

            // The boot becomes the pot, so mBootAmount holds the pot from here on. For example, a
            // boot of 100 with 3 active players gives 300.
            int initialAmount = (int)mBootAmount;
            mBootAmount = initialAmount * activePlayers.Count;

            yield return new WaitForSeconds(1);

            // Sent AllBuffered, so players who join later also receive onBeginGame.
            photonView.RPC("onBeginGame", PhotonTargets.AllBuffered);

            yield return new WaitForSeconds(1);

            // Sends both the pot and the per-player amount.
            photonView.RPC("onCollectBootAmount", PhotonTargets.All, (int)mBootAmount, initialAmount);

            yield return new WaitForSeconds(1);

            photonView.RPC("onDisplayBetOnBoard", PhotonTargets.All, (int)mBootAmount);


            foreach (PhotonPlayer pPlayer in activePlayers)
            {
                photonView.RPC("onEnableSeeButton", pPlayer);
            }

            yield return new WaitForSeconds(1);

            startPlaying();

            updateCustomProperties(Constants.PHOTON_CUST_PROP_KEY_IS_DEALING_CARDS, false, PhotonNetwork.player);
        }
    }


    /// <summary>
    /// Plays the card-deal sound when a deal animation finishes.
    /// </summary>
    void onCompleteDealCardAnim()
    {
        playSound(Constants.SFX_CARD_DEAL);
    }


    /// <summary>
    /// Spawns one animated chip of the given amount at each active player's seat.
    /// </summary>
    void collectBootAmount(int amount)
    {
        List<PhotonPlayer> activePlayers = getActivePlayers();


        foreach (PhotonPlayer pPlayer in activePlayers)
        {
            LogDebug.Log("player: " + pPlayer.ID);

            string seatTag = (string)pPlayer.customProperties[Constants.PHOTON_CUST_PROP_KEY_PLAYER_SEAT_TAG];

            spawnBetChip(seatTag, amount, true);
        }
    }


    /// <summary>
    /// Adds a chip under the seat's chip source showing the amount. When animateToDest is set, the
    /// chip tweens linearly to mChipDest over 0.6 seconds. On completion, onHideSpawnnedChip is
    /// sent the chip by message. A seat tag with no object does nothing.
    /// </summary>
    void spawnBetChip(string seatTag, int amount, bool animateToDest)
    {
        GameObject gameObj = GameObject.FindGameObjectWithTag(seatTag);
        if (gameObj != null)
        {
            PlayerPosition pp = gameObj.GetComponent<PlayerPosition>();
            GameObject chipSrc = pp.mBetChipsSrc;
          

            GameObject spawnedChip = NGUITools.AddChild(chipSrc, mChipPrefab);

            GameObject label = spawnedChip.transform.FindChild("Label_Amount").gameObject;

            label.GetComponent<UILabel>().text = amount.ToString();

            if (animateToDest)
            {
               
                HOTween.To(spawnedChip.transform, 0.6f,
                    new TweenParms().Prop("position", mChipDest.transform.position)
                                 .Ease(EaseType.Linear)
                                 .Loops(1)
                                 .OnComplete(this.gameObject, "onHideSpawnnedChip", spawnedChip, SendMessageOptions.DontRequireReceiver)
                   );
            }

            // The chip is tracked in mSpawnedChips whether or not it is animated.
            mSpawnedChips.Add(spawnedChip);


        }
    }

    /// <summary>
    /// Tween completion callback: hides and destroys the chip, then plays the chip sound.
    /// </summary>
    void onHideSpawnnedChip(GameObject chip)
    {
        chip.SetActive(false);
        NGUITools.Destroy(chip);

        playSound(Constants.SFX_CHIPS);
    }

    /// <summary>
    /// Starts turns when more than one player is active. It resets the alpha of every seat and
    /// finds the last dealer's seat. The first turn goes to the next unpacked player after that
    /// seat. With one active player or none, it falls back to the waiting state.
    /// </summary>
    void startPlaying()
    {
        List<PhotonPlayer> activePlayers = getActivePlayers();

        int activePlayersCount = activePlayers.Count;

        if (activePlayersCount > 1)
        {
            string[] seats = { "p1", "p2", "p3", "p4", "p5" };
            foreach (string seat in seats)
            {
                updateSeatAlpha(null, seat, false);
            }

            PhotonPlayer lastPlayer = getLastDealingPlayer(activePlayers);


            mCurrentPlayer = getNextPlayerEx(lastPlayer);

            // Stores the first player's seat on every client. In the next game,
            // getLastDealingPlayer finds that player, so the first turn moves one seat along each
            // game.
            photonView.RPC("setLastDealingPlayerPos", PhotonTargets.All, (int)mCurrentPlayer.customProperties[Constants.PHOTON_CUST_PROP_KEY_PLAYER_SEAT_POS]);

            //hide current board noti
            photonView.RPC("onHideNotification", PhotonTargets.All);

            photonView.RPC("onSetTurn", PhotonTargets.All, mCurrentPlayer, lastPlayer);
            photonView.RPC("onStartPlayTimer", PhotonTargets.All);

        }
        else
        {
            mIsGameStarted = false;
            updateCustomProperties(Constants.PHOTON_CUST_PROP_KEY_IS_GAME_STARTED, false, PhotonNetwork.player);

            mBoardNotification.setText("Waiting for players...");

        }
    }

    /// <summary>
    /// Returns the active player at the stored seat position, or the nearest one below it. The
    /// search wraps from 0 to 5, and players[0] is used when nothing is stored (-1). The field is
    /// decremented after each check, including the one that finds a player. For example, with
    /// stored 3 and players at 1 and 4: seat 3 and seat 2 miss, seat 1 matches, and the field ends
    /// at 0.
    /// </summary>
    PhotonPlayer getLastDealingPlayer(List<PhotonPlayer> players)
    {
        PhotonPlayer lastPlayer = PhotonNetwork.player;
        if (mLastDealingPlayerSeatpos == -1)
        {
            lastPlayer = players[0];
        }
        else
        {
            bool found = false;
            while (!found)
            {
                // Seat positions run from 1 to 5, so 0 wraps to 5.
                if (mLastDealingPlayerSeatpos == 0)
                {
                    mLastDealingPlayerSeatpos = 5;
                }


                foreach (PhotonPlayer player in players)
                {
                    int seatpos = (int)player.customProperties[Constants.PHOTON_CUST_PROP_KEY_PLAYER_SEAT_POS];
                    if (seatpos == mLastDealingPlayerSeatpos)
                    {
                        lastPlayer = player;
                        found = true;
                        break;
                    }
                }
                mLastDealingPlayerSeatpos--;
            }
        }

        return lastPlayer;
    }

    /// <summary>
    /// Finds cards dealt to other players that appear in no player's published hand. It hides those
    /// cards and moves them back to the deck's starting position.
    /// </summary>
    void clearDanglingCards()
    {

        LogDebug.Log("clearDanglingCards:");

        PhotonPlayer[] players = PhotonNetwork.playerList;
        string cardsKey = Constants.PHOTON_CUST_PROP_KEY_PLAYER_CARDS;

        List<string> notUsedCards = new List<string>();
        string allCards = string.Empty;

        foreach (PhotonPlayer pPlayer in players)
        {
            string playerCards = (string)pPlayer.customProperties[cardsKey];

            // All hands are joined into one string. A missing property adds only the separator,
            // since joining a null string adds nothing.
            allCards += playerCards + ":";

          
        }

        LogDebug.Log("allCards: " + allCards);
        for (int i = 0; i < mDealtCardsForOthers.Count; i++)
        {

            string cardStr = PlayerPosition.getCardString(mDealtCardsForOthers[i]);

            // A plain substring match against the joined hands decides whether a card is still
            // held.
            if (!allCards.Contains(cardStr))
            {
                LogDebug.Log("Dangling Card: " + cardStr);
                notUsedCards.Add(cardStr);
            }

        }


        for (int i = 0; i < notUsedCards.Count; i++)
        {
            string cardStr = notUsedCards[i];

            Card.RANK rank = CardManager.Instance.getRank(cardStr);
            Card.SUIT suit = CardManager.Instance.getSuit(cardStr);



            GameObject dealtCard = DeckManager.Instance.GetCard(suit, rank);

            dealtCard.SetActive(false);

            Vector3 deckPos = DeckManager.Instance.mDeckInitialPos.transform.position;
            dealtCard.transform.position = deckPos;


        }

    }

    /// <summary>
    /// Prepares the local player's turn and returns whether they can act. With two or more active
    /// players, it sets the stake to the blind or seen stake if the player can afford it. With
    /// fewer, the remaining player is announced as winner of the pot. That case still returns true.
    /// </summary>
    bool onMyTurn()
    {
        bool ready = true;

        int activePlayers = getActivePlayersCount();

        string mySeatTag = (string)PhotonNetwork.player.customProperties[Constants.PHOTON_CUST_PROP_KEY_PLAYER_SEAT_TAG];

        highlightSeat(mySeatTag, true);

        LogDebug.Log("onMyturn, activePlayers: " + activePlayers);
        LogDebug.Log("mMaxBlinds: " + mMaxBlinds);
        if (activePlayers >= 2)
        {
            long money = mThisPlayer.getPlayerMoney();

            // A blind player with no blind turns left (mMaxBlinds 0) is made to see their cards.
            // The blind check below runs again after that call.
            if (mThisPlayer.isPlayingBlind() && mMaxBlinds == 0)
            {
                onSee();
            }

            if (mThisPlayer.isPlayingBlind())
            {
                //chaal
                if (money < mBlindStake * 2)
                {
                    mBoardNotification.setText("You do not have enough money to play Chaal!");
                    mSeeCardsButton.SetActive(false);
                }

                //blind
                if (money >= mBlindStake)
                {
                    mThisPlayer.setCurrentStake(mBlindStake);
                }
                else
                {
                    mBoardNotification.setText("You do not have enough money to play!");
                    ready = false;
                }
            }
            else
            {
                if (money >= mSeenStake)
                {
                    mThisPlayer.setCurrentStake(mSeenStake);
                }
                else
                {
                    mBoardNotification.setText("You do not have enough money to play!");
                    ready = false;
                }
            }

            displayPlayerBetAmount(mThisPlayer.getBetAmount());

        }
        else//only 1 player remainigs
        {
            // One active player or none: controls and timer are hidden, and the first active
            // player, if any, wins mBootAmount.
            hideControls();
            hidePlayTimer();
            List<PhotonPlayer> onBoardPlayers = getActivePlayers();
            if (onBoardPlayers.Count > 0)
            {
                PhotonPlayer winner = onBoardPlayers[0];
                string seatTag = (string)winner.customProperties[Constants.PHOTON_CUST_PROP_KEY_PLAYER_SEAT_TAG];
                photonView.RPC("onAnnounceWinner", PhotonTargets.All, winner, seatTag, mBootAmount);
                mTimerUI.SetActive(false);
            }
        }

        return ready;

    }

    /// <summary>
    /// Ends the local player's turn: it hides controls, then tells every client to stop the timer
    /// and move past this player.
    /// </summary>
    void onMyTurnOver()
    {
        hideControls();
        photonView.RPC("onEndPlayTimer", PhotonTargets.All);
        photonView.RPC("onTurnOver", PhotonTargets.All, PhotonNetwork.player);
    }

}
